using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LorvaTia
{
    /// <summary>The session window's pointer: moves over the partner's pictures go to the view model, which maps and sends them.</summary>
    public partial class MainWindow
    {
        // The pointer moved over the partner's pictures
        private void ScrollViewer_OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (null == m_dataContext)
                {
                    return;
                }

                var dpi = VisualTreeHelper.GetDpi(this);
                var windowPoint = e.GetPosition(this);
                m_dataContext.OnMouseMove(PointToScreen(windowPoint), windowPoint, dpi.DpiScaleX, dpi.DpiScaleY);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.MouseMove", ClsName), ex);
            }
        }
    }
}
