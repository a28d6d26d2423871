using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>Helpers between WPF, WinForms and GDI+: UI-thread calls, icons and bitmaps as images, window handles.</summary>
public static class WpfInterop
{
	public static void InvokeOnUiThread(Action action)
	{
		var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
		if (dispatcher == null || dispatcher.CheckAccess())
			action();
		else
			dispatcher.Invoke(action);
	}

	public static ImageSource IconToImageSource(Icon icon)
	{
		return icon == null ? null : Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
	}

	public static ImageSource BitmapToImageSource(Bitmap bitmap)
	{
		if (bitmap == null) return null;
		var hBitmap = bitmap.GetHbitmap();
		try
		{
			return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
		}
		finally
		{
			DeleteObject(hBitmap);
		}
	}

	[System.Runtime.InteropServices.DllImport("gdi32.dll")]
	private static extern bool DeleteObject(IntPtr hObject);

	/// <summary>The first element of the type below the element in the visual tree, or null.</summary>
	public static T FindDescendant<T>(DependencyObject element) where T : DependencyObject
	{
		for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
		{
			var child = VisualTreeHelper.GetChild(element, i);
			var found = child as T ?? FindDescendant<T>(child);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>Every element of the type below the element in the visual tree.</summary>
	public static System.Collections.Generic.IEnumerable<T> EnumerateDescendants<T>(DependencyObject element) where T : DependencyObject
	{
		for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
		{
			var child = VisualTreeHelper.GetChild(element, i);
			if (child is T) yield return (T)child;
			foreach (var descendant in EnumerateDescendants<T>(child))
				yield return descendant;
		}
	}

	/// <summary>The window as an owner for WinForms dialogs.</summary>
	public static System.Windows.Forms.IWin32Window AsWin32Window(this Window window)
	{
		return new Win32Window(new WindowInteropHelper(window).Handle);
	}

	private class Win32Window : System.Windows.Forms.IWin32Window
	{
		public Win32Window(IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; private set; }
	}

	/// <summary>The nearest element of the type above the element in the visual tree, or null.</summary>
	public static T GetAncestorByType<T>(this DependencyObject element) where T : DependencyObject
	{
		for (var parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
			if (parent is T) return (T)parent;
		return null;
	}
}

/// <summary>The product's name as dialogs show it.</summary>
public static class ProductInfo
{
	public static string GetProductName() { return GalroLio.Common.RaConfig.ProductName; }
}
