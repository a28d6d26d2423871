using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LorvaTia
{
	/// <summary>The session window's pointer: moves over the partner's pictures go to the view model, which maps and sends them.</summary>
	public partial class MainWindow
	{
		private void ScrollViewer_OnMouseMove(object sender, MouseEventArgs e)
		{
			if (m_dataContext == null)
				return;
			var dpi = VisualTreeHelper.GetDpi(this);
			var windowPoint = e.GetPosition(this);
			m_dataContext.OnMouseMove(PointToScreen(windowPoint), windowPoint, dpi.DpiScaleX, dpi.DpiScaleY);
		}
	}
}
