using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GalroLio.Common;

namespace LorvaTia.ViewModel
{
	/// <summary>The menu of a running session or meeting: the volume of the partners' sound.</summary>
	public class MainMenuVM
	{
		private static readonly MainMenuVM s_instance = new MainMenuVM();

		public static MainMenuVM Instance { get { return s_instance; } }

		/// <summary>A slider (0 to 100) under the element given (the toolbar's volume button).</summary>
		public void ShowVolumeControl(object placementTarget, RaAudio audio)
		{
			var slider = new Slider { Minimum = 0, Maximum = 100, Width = 120, Margin = new Thickness(8), Value = audio.Volume };
			slider.ValueChanged += (s, e) => audio.Volume = (int)e.NewValue;
			var popup = new Popup
			{
				PlacementTarget = placementTarget as UIElement,
				Placement = PlacementMode.Bottom,
				StaysOpen = false,
				Child = new Border { Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = slider }
			};
			popup.IsOpen = true;
		}
	}
}
