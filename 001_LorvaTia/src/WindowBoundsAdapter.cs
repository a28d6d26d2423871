/*
 * Exposes a WPF Window through System.Drawing rectangles, sizes and points, converting between
 * device-independent units and device pixels. Reading bounds scales the window's actual size to
 * device pixels and measures it from a cached screen origin. Writing bounds turns a device-pixel
 * rectangle into relative Left and Top moves and a width and height in window units. The screen
 * origin is computed on first use and kept until ResetCachedOrigin clears it. All conversions use
 * the window's PresentationSource, so the window must already be shown.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System;
using Drawing = System.Drawing;
using Format = System.Drawing.Imaging.PixelFormat;
using ImageLockMode = System.Drawing.Imaging.ImageLockMode;
using System.Windows.Controls;


/// <summary>
/// A window helper class
/// </summary>
public class WindowBoundsAdapter
{
	readonly Window window;

	readonly Drawing.Rectangle ScreenRectangle;
	/// <summary>Initializes a new instance of the <see cref="WindowBoundsAdapter"/> class.</summary>
	/// <param name="parent">The parent.</param>
	/// <param name="screenRectangle">The screen rectangle.</param>
	public WindowBoundsAdapter(Window parent, Drawing.Rectangle screenRectangle)
	{
		this.window = parent;
		ScreenRectangle = screenRectangle;
	}
	#region IWindow Members


	/// <summary>
	/// Gets the handle.
	/// </summary>
	/// <returns>The handle.</returns>
	public IntPtr GetWindowHandle()
	{
		// The handle is IntPtr.Zero until the window's native window has been created.
		return new WindowInteropHelper(window).Handle;
	}


	/// <summary>Gets the bounds.</summary>
	/// <returns></returns>
	public Drawing.Rectangle GetWindowBounds()
	{
		try
		{
			// The size is converted to device pixels; at 150 % scaling, 400 × 300 becomes 600 ×
			// 450.
			Point deviceSize = PointToDevice(window.ActualWidth, window.ActualHeight, window);

			Drawing.Point screenOrigin = GetScreenOrigin();

			Drawing.Point deviceOrigin = PointToScreen(screenOrigin);
			Drawing.Point deviceCorner = PointToScreen(screenOrigin + new Drawing.Size(
				Convert.ToInt32(deviceSize.X), Convert.ToInt32(deviceSize.Y)));

			// Subtracting the origin turns the corner into a width and height, which is what the
			// Rectangle constructor expects.
			deviceCorner.Offset(-deviceOrigin.X, -deviceOrigin.Y);

			Drawing.Rectangle deviceRectangle = new Drawing.Rectangle(deviceOrigin.X, deviceOrigin.Y,
				deviceCorner.X, deviceCorner.Y);

			return deviceRectangle;
		}
		catch (Exception ex)
		{
			// The failure is logged and the original exception is rethrown.
			LogHelper.LogInfo(Localization.ActivationMessages.BoundsReadFailed(), ex);
			throw;
		}
	}

	/// <summary>Sets the bounds.</summary>
	public void SetWindowBounds(Drawing.Rectangle value)
	{
		try
		{
			// Device pixels are converted back to window units; at 150 % scaling, 600 becomes 400.
			Point size = Point(value.Width, value.Height, window);
			Drawing.Point screenOrigin = GetScreenOrigin();
			// Position of the target relative to the cached screen origin.
			Drawing.Point deviceOriginOffset =
				new Drawing.Point((-1 * screenOrigin.X) + value.X, (-1 * screenOrigin.Y) + value.Y);

			Drawing.Point screenOriginOffset = PointFromScreen(
				new Drawing.Point(deviceOriginOffset.X, deviceOriginOffset.Y));

			// Applied as a relative move from the current Left and Top.
			window.Left += screenOriginOffset.X;
			window.Top += screenOriginOffset.Y;
			// A negative width or height leaves that dimension unchanged.
			if (size.X >= 0)
				window.Width = size.X;
			if (size.Y >= 0)
				window.Height = size.Y;
		}
		catch (Exception ex)
		{
			LogHelper.LogInfo(Localization.ActivationMessages.BoundsWriteFailed(), ex);
			throw;
		}
	}

	/// <summary>Maximums the size.</summary>
	/// <returns></returns>
	public Drawing.Size GetMaxSize()
	{
		// An unlimited maximum maps to Int32.MaxValue. Finite values are rounded by
		// Convert.ToInt32, which rounds halves to even.
		int maxWidth = Double.IsPositiveInfinity(window.MaxWidth) ?
			Int32.MaxValue : Convert.ToInt32(window.MaxWidth);
		int maxHeight = Double.IsPositiveInfinity(window.MaxHeight) ?
			Int32.MaxValue : Convert.ToInt32(window.MaxHeight);

		return new Drawing.Size(maxWidth, maxHeight);
	}

	public void SetMaxSize(Drawing.Size value)
	{
		window.MaxWidth = value.Width;
		window.MaxHeight = value.Height;
	}

	/// <summary>Minimums the size.</summary>
	/// <returns></returns>
	public Drawing.Size GetMinSize()
	{
		return new Drawing.Size(
			Convert.ToInt32(window.MinWidth),
			Convert.ToInt32(window.MinHeight));
	}

	public void SetMinSize(Drawing.Size value)
	{
		window.MinWidth = value.Width;
		window.MinHeight = value.Height;
	}



	/// <summary>Gets a value indicating whether [mouse captured].</summary>
	/// <returns><c>true</c> if [mouse captured]; otherwise, <c>false</c>.</returns>
	public bool IsMouseCaptured()
	{
		return window.IsMouseCaptured;
	}

	public void SetMouseCapture(bool value)
	{
		// Passing false releases capture, because Mouse.Capture(null) clears it.
		UIElement element = value ? window : null;
		Mouse.Capture(element);
	}

	/// <summary>Activates this instance.</summary>
	public void Activate()
	{
		window.Activate();
	}


	
	#endregion

	#region Support

	/// <summary>Points to screen.</summary>
	/// <param name="pt">The pt.</param>
	/// <returns></returns>
	public Drawing.Point PointToScreen(Drawing.Point pt)
	{
		try
		{
			// Screen position of the window's client origin; pt is added to it as an offset.
			Drawing.Point screenOrigin =
				ToDrawingPoint(window.PointToScreen(new Point()));
			Drawing.Point screenPoint =
				screenOrigin + new Drawing.Size(pt);

			return screenPoint;
		}
		catch (Exception ex)
		{
			LogHelper.LogInfo("imagegrabber did fail images", ex);
			throw;
		}
	}

	/// <summary>
	/// Null until GetScreenOrigin first computes it, and again after ResetCachedOrigin.
	/// </summary>
	private Drawing.Point? screenOrigin = null;

	public void ResetCachedOrigin()
	{
		screenOrigin = null;
	}

	/// <summary>Gets the screen origin.</summary>
	/// <returns></returns>
	private Drawing.Point GetScreenOrigin()
	{
		try
		{
			if (screenOrigin == null)
			{
				// Negated Left and Top are scaled to device pixels and mapped to the screen;
				// negating the result gives the origin.
				Point devicePoint = PointToDevice(-window.Left, -window.Top, window);
				Drawing.Point originTemp = PointToScreen(ToDrawingPoint(devicePoint));
				screenOrigin = new Drawing.Point(-originTemp.X, -originTemp.Y);
			}
				
			return screenOrigin.Value;
		}
		catch (Exception ex)
		{
			LogHelper.LogInfo("imagegrabber did fail images", ex);
			throw;
		}
	}

	#region WPF Helpers

	/// <summary>Points the specified X.</summary>
	/// <param name="x">The x.</param>
	/// <param name="y">The y.</param>
	/// <param name="visual">The visual.</param>
	/// <returns></returns>
	static Point Point(double x, double y, Visual visual)
	{
		// The inputs are rounded to whole numbers before the device-to-window transform.
		Drawing.Point devicePoint = new Drawing.Point(Convert.ToInt32(x), Convert.ToInt32(y));
		PresentationSource source = PresentationSource.FromVisual(visual);
		return source.CompositionTarget.TransformFromDevice.Transform(Point(devicePoint));
	}

	/// <summary>Points the specified X.</summary>
	/// <param name="x">The x.</param>
	/// <param name="y">The y.</param>
	/// <param name="visual">The visual.</param>
	/// <returns></returns>
	static Point PointToDevice(double x, double y, Visual visual)
	{
		Drawing.Point devicePoint = new Drawing.Point(Convert.ToInt32(x), Convert.ToInt32(y));
		PresentationSource source = PresentationSource.FromVisual(visual);
		return source.CompositionTarget.TransformToDevice.Transform(Point(devicePoint));
	}


	private Drawing.Point PointFromScreen(Drawing.Point pt)
	{
		return ToDrawingPoint(window.PointFromScreen(Point(pt)));
	}

	/// <summary>Points the specified pt.</summary>
	/// <param name="pt">The pt.</param>
	/// <returns></returns>
	static Point Point(Drawing.Point pt)
	{
		return new Point(pt.X, pt.Y);
	}

	/// <summary>Froms the point.</summary>
	/// <param name="pt">The pt.</param>
	/// <returns></returns>
	public static Drawing.Point ToDrawingPoint(Point pt)
	{
		// Each coordinate is rounded to the nearest integer, with halves going to even.
		return new Drawing.Point(Convert.ToInt32(pt.X), Convert.ToInt32(pt.Y));
	}
	#endregion

	#endregion
}
