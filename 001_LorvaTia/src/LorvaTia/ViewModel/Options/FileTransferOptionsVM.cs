/*
 * Editable holder for the file transfer destination directory. Load copies the value from the
 * shared config, and Save writes it back. Until Save, edits stay on this object only. The
 * PathExist attribute provides the validation rule.
 */
using System.ComponentModel;
using System.Reflection;
using GalroLio.Common;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Attributes;

namespace LorvaTia.ViewModel.Options
{
	[Obfuscation]
	public class FileTransferOptionsVM : INotifyPropertyChanged, IProxySettings
	{
		#region Public properties

		private string m_fileTransferDstDirectory;
		/// <summary>
		/// AllowEmptyStrings = false rejects an empty path. The error text comes from the
		/// strInvalidPathSpecified resource.
		/// </summary>
		[PathExist(AllowEmptyStrings = false, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "strInvalidPathSpecified")]
		public string FileTransferDstDirectory
		{
			get { return m_fileTransferDstDirectory; }
			set
			{
				m_fileTransferDstDirectory = value;
				// Raised on every set, even when the value is unchanged.
				OnPropertyChanged("FileTransferDstDirectory");
			}
		}

		#endregion

		#region Public Methods

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The local copy keeps the null check and the call on the same delegate.
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		public void Load()
		{
			FileTransferDstDirectory = RaConfig.Instance.FileTransferConfig.DstBaseDirectory;
		}

		public void Save()
		{
			// No validation happens here. The options dialog validates before calling Save.
			RaConfig.Instance.FileTransferConfig.DstBaseDirectory = FileTransferDstDirectory;
		}

		#endregion
	}
}
