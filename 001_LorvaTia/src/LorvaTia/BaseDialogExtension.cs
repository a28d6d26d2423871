using System.Linq;
using System.Windows;
using GalroLio.Common;
using LorvaTia.Shared.WPF.Controls;
using LorvaTia.ViewModel;

namespace LorvaTia
{
    /// <summary>
    /// Saves and restores a window's place in RaConfig.WindowsSettings under the dialog's
    /// WindowConfigName (a dialog without a name is not saved). An auto-hide panel also keeps its
    /// orientation and pin state; a dialog that saves Topmost keeps that too.
    /// </summary>
    public static class BaseDialogExtension
    {
        public static void SaveWindowLocation(this Window window, DialogWindowVM viewModel)
        {
            string name = viewModel.WindowConfigName;
            if (string.IsNullOrEmpty(name)) return;
            var config = RaConfig.Instance;
            var windowConfig = config.WindowsSettings.FirstOrDefault(a => a.Name == name);
            if (windowConfig == null)
            {
                windowConfig = new WindowConfig { Name = name };
                config.WindowsSettings.Add(windowConfig);
            }
            windowConfig.Left = window.Left;
            windowConfig.Top = window.Top;
            var panel = window as AutoExpandPanel;
            if (panel != null)
            {
                windowConfig.Orientation = (int)panel.Orientation;
                windowConfig.IsPinned = panel.IsPinned;
            }
            if (viewModel.SaveTopmost) windowConfig.Topmost = viewModel.Topmost;
            config.Save();
        }

        public static void RestoreWindowLocation(this Window window, DialogWindowVM viewModel)
        {
            var windowConfig = RaConfig.Instance.WindowsSettings.FirstOrDefault(a => a.Name == viewModel.WindowConfigName);
            if (windowConfig == null) return;
            window.Left = windowConfig.Left;
            window.Top = windowConfig.Top;
            if (viewModel.SaveTopmost) viewModel.Topmost = windowConfig.Topmost;
        }
    }
}
