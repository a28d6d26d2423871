/*
 * Builds the drag payload for one file path and returns it as an untyped object, or returns null
 * after logging any exception. When a bitmap is given, it first tries a shell data object that
 * carries a preview image. Otherwise it falls back to a WPF file-drop data object.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using LorvaTia.Utils;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using DataObject = System.Windows.DataObject;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;


namespace LorvaTia.ViewModel {
	[Obfuscation]
	public class DragHelper {
		private const string ClsName = "DragHelper";

		public static object FileDragPrepare(string file, Bitmap bitmap) {
			try {
				if (bitmap != null) {
					IDataObject dataObject = DataObjectHelper.GetFileDataObject(file);
					if (dataObject != null) {
						// The preview is a new 48 by 48 scaled copy of the bitmap that was passed
						// in.
						var img = new Bitmap(bitmap, 48, 48);
						DataObjectHelper.AddPreviewImage(dataObject, img);
						return dataObject;
					}
				}
				DataObject obj = new DataObject();
				obj.SetData(DataFormats.FileDrop, new[] { file }, false);
				return obj;
			}
			catch (Exception e) {
				LogHelper.LogInfo(string.Format("{0}.FileDragPrepare", ClsName), e);
				return null;
			}
		}
	}
}
