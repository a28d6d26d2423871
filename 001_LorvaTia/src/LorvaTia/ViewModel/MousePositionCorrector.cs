/*
 * Maps a mouse position onto the remote image that is under the mouse in the owner window's
 * ImageItemsControl. The constructor runs Correct once. Correct stores the image's top-left offset
 * in the window as XDelta and YDelta, and the ratio of source pixels to displayed pixels as XCoeff
 * and YCoeff, both adjusted by the scale factors. The result uses the container's
 * ImageIndexWithMouse as it was at construction. The ResolveImageIndex overloads only update that
 * index on the container, so a new corrector is needed to pick up a change.
 */
using RemoteDesktopWindowVMBase = LorvaTia.ViewModel.RemoteDesktopWindowVM;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace LorvaTia.ViewModel {
    [Obfuscation]
    public class MousePositionCorrector {
        private const string ClsName = "MousePositionCorrector";
        private readonly RemoteDesktopWindowVMBase _container;
        private readonly int _x;
        private readonly int _y;
        private readonly double _scaleFactorX;
        private readonly double _scaleFactorY;

        public MousePositionCorrector(RemoteDesktopWindowVMBase container, double scaleFactorX, double scaleFactorY) {
            _container = container;
            _scaleFactorX = scaleFactorX;
            _scaleFactorY = scaleFactorY;
            Correct();
        }

        public int XDelta { get; private set; }
        public int YDelta { get; private set; }
        public double XCoeff { get; private set; }
        public double YCoeff { get; private set; }

        /// <summary>
        /// Sets the identity mapping, with zero offset and a coefficient of one, which each early
        /// return in Correct leaves in place.
        /// </summary>
        private void Clear() {
            XDelta = 0;
            YDelta = 0;
            XCoeff = 1;
            YCoeff = 1;
        }

        private void Correct() {
	        try
	        {
				Clear();
		        if (_container.Images.Count == 0) {
			        return;
		        }
				ScrollViewer sv = (ScrollViewer)_container.OwnerWindow.FindName("ScrollViewer");
				ItemsControl ic = (ItemsControl)_container.OwnerWindow.FindName("ImageItemsControl");
		        if (ic == null || sv == null) {
			        return;
		        }
		        int idx = _container.ImageIndexWithMouse;
		        if (idx < 0) {
			        return;
		        }
		        ContentPresenter cp = null;
		        try {
			        // A null container or an IndexOutOfRangeException ends the correction with the
			        // identity values.
			        cp = (ContentPresenter)ic.ItemContainerGenerator.ContainerFromIndex(idx);
		        }
		        catch (IndexOutOfRangeException) {}
		        if (cp == null) {
			        return;
		        }

				Image image = (Image)cp.ContentTemplate.FindName("mainImage", cp);
		        if (image == null) {
			        return;
		        }
				GeneralTransform gt = image.TransformToAncestor(_container.OwnerWindow);
				Point point = gt.Transform(new Point(0, 0));
				// Example: an image at (100, 40) in window units with scale factors 1.5 and 1.25
				// gives XDelta 150 and YDelta 50, truncated by the int cast.
				point.X *= _scaleFactorX;
				point.Y *= _scaleFactorY;
				XDelta = (int)point.X;
				YDelta = (int)point.Y;
				int x = (int)_container.Images[idx].ImageWidth;
				int y = (int)_container.Images[idx].ImageHeight;
		        if (ic.HorizontalAlignment == HorizontalAlignment.Stretch) {
			        // Only a stretched ItemsControl gets a ratio other than one. For example, a
			        // 1920-pixel source shown 961 units wide gives 1919 / 960, about 1.999.
			        XCoeff = (x - 1)/(image.ActualWidth - 1);
		        }
		        if (ic.VerticalAlignment == VerticalAlignment.Stretch) {
			        YCoeff = (y - 1)/(image.ActualHeight - 1);
		        }
		        // This division applies in both cases, so an unstretched image with factor 1.25
		        // ends at 0.8.
		        XCoeff /= _scaleFactorX;
		        YCoeff /= _scaleFactorY;
	        }
	        catch (Exception e)
	        {
				LogHelper.LogInfo(string.Format("{0}.Correct", ClsName), e);
	        }
        }

        /// <summary>
        /// Stores the index of the first image whose element reports IsMouseOver, or -1 when none
        /// does. The scan stops at the first item that lacks a container or a mainImage element.
        /// </summary>
        public void ResolveImageIndex() {
	        int idx = -1;
			ItemsControl ic = (ItemsControl)_container.OwnerWindow.FindName("ImageItemsControl");
	        if (ic != null) {
		        for (int i = 0; i < _container.Images.Count; i++) {
			        ContentPresenter cp = (ContentPresenter) ic.ItemContainerGenerator.ContainerFromIndex(i);
			        if (cp == null) {
				        break; // the image is hidden for some reason - further check has no sence
			        }
					Image img = (Image)cp.ContentTemplate.FindName("mainImage", cp);
			        if (img == null) {
				        break; // should never happen - just for insurance
			        }
			        if (img.IsMouseOver) {
				        idx = i;
				        break;
			        }
		        }
	        }
	        _container.ImageIndexWithMouse = idx;
        }
		/// <summary>
		/// Runs the same scan, but tests a screen-coordinate point against each image's screen
		/// rectangle, built from its top-left and bottom-right corners.
		/// </summary>
		public void ResolveImageIndex(Point screenPoint) {
			int idx = -1;
			ItemsControl ic = (ItemsControl)_container.OwnerWindow.FindName("ImageItemsControl");
			if (ic != null) {
				for (int i = 0; i < _container.Images.Count; i++) {
					ContentPresenter cp = (ContentPresenter)ic.ItemContainerGenerator.ContainerFromIndex(i);
					if (cp == null) {
						break; // the image is hidden for some reason - further check has no sence
					}
					Image img = (Image)cp.ContentTemplate.FindName("mainImage", cp);
					if (img == null) {
						break; // should never happen - just for insurance
					}
					Point cornerPoint1 = img.PointToScreen(new Point(0, 0));
					Point cornerPoint2 = img.PointToScreen(new Point(img.ActualWidth, img.ActualHeight));
					Rect rect = new Rect(cornerPoint1, cornerPoint2);
					if (rect.Contains(screenPoint)) {
						idx = i;
						break;
					}
				}
			}
			_container.ImageIndexWithMouse = idx;
		}
    }
}
