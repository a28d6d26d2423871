using System.Windows;
using LorvaTia.Utils;

namespace LorvaTia.Shared.WPF.Controls
{
    /// <summary>
    /// Creates the drop-shadow companion window (ShadowWindow) of a borderless window; the shadow
    /// follows the window's position, size, state and visibility (Helper.CreateShadow).
    /// </summary>
    public class ShadowBuilder
    {
        /// <summary>The shadow window, or null when none could be made.</summary>
        public Window CreateShadow(Window window)
        {
            return Helper.CreateShadow(window);
        }
    }
}
