/*
 * Maps a resize-grip position to a sizing cursor for one-way bindings. The value is read through
 * its string form into ResizeGripWindow.AngleGrip, so either an enum value or a matching name
 * works.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace LorvaTia.Controls
{
  [Obfuscation]
	public class GripAngleToCursorConverter : IValueConverter
	{
		#region IValueConverter Members

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
      // Null falls back to the diagonal NW-SE cursor, as do None and any grip without a case
      // below.
      if (value == null) return Cursors.SizeNWSE;

      ResizeGripWindow.AngleGrip grip = ResizeGripWindow.AngleGrip.None;
      Enum.TryParse(value.ToString(), out grip);
      if (grip == ResizeGripWindow.AngleGrip.None) return Cursors.SizeNWSE;

			// Opposite corners share a cursor: Right_Bottom and Left_Top get NWSE, Left_Bottom and
			// Right_Top get NESW, and each edge gets the cursor for its axis.
			switch (grip)
			{
				case ResizeGripWindow.AngleGrip.Right_Bottom: return Cursors.SizeNWSE;

				case ResizeGripWindow.AngleGrip.Left_Bottom:	return Cursors.SizeNESW;

				case ResizeGripWindow.AngleGrip.Left_Top:	return Cursors.SizeNWSE;

				case ResizeGripWindow.AngleGrip.Right_Top: return Cursors.SizeNESW;

				case ResizeGripWindow.AngleGrip.Right:	return Cursors.SizeWE;

				case ResizeGripWindow.AngleGrip.Left: return Cursors.SizeWE;

				case ResizeGripWindow.AngleGrip.Bottom: return Cursors.SizeNS;

				case ResizeGripWindow.AngleGrip.Top: return Cursors.SizeNS;

				default:
					return Cursors.SizeNWSE;
			}
		}

		/// <summary>
		/// Converting back is not supported, so any write-back throws.
		/// </summary>
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
