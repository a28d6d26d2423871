using System.Linq;
using System.Windows;
using GalroLio.Common;
using LorvaTia.ViewModel;

namespace LorvaTia
{
	/// <summary>
	/// Keeps a window's place in the configuration (RaConfig.WindowsSettings) under its view model's
	/// WindowConfigName, as far as the view model asks (SaveWindowLocation, SaveWindowSize, SaveTopmost).
	/// </summary>
	public static class BaseDialogExtension
	{
		public static void RestoreWindowLocation(this Window window, DialogWindowVM vm)
		{
			var config = RaConfig.Instance.WindowsSettings.FirstOrDefault(a => a.Name == vm.WindowConfigName);
			if (config == null || string.IsNullOrEmpty(vm.WindowConfigName))
				return;
			if (vm.SaveWindowLocation)
			{
				window.Left = config.Left;
				window.Top = config.Top;
			}
			if (vm.SaveWindowSize && window.SizeToContent == SizeToContent.Manual && config.Width > 0 && config.Height > 0)
			{
				window.Width = config.Width;
				window.Height = config.Height;
			}
			if (vm.SaveTopmost)
				vm.Topmost = config.Topmost;
		}

		public static void SaveWindowLocation(this Window window, DialogWindowVM vm)
		{
			if (string.IsNullOrEmpty(vm.WindowConfigName) || !vm.SaveWindowLocation)
				return;
			var settings = RaConfig.Instance.WindowsSettings;
			var config = settings.FirstOrDefault(a => a.Name == vm.WindowConfigName);
			if (config == null)
				settings.Add(config = new RaWindowConfig { Name = vm.WindowConfigName });
			config.Left = window.Left;
			config.Top = window.Top;
			config.Width = window.ActualWidth;
			config.Height = window.ActualHeight;
			config.Topmost = vm.Topmost;
			RaConfig.Instance.Save();
		}
	}
}
