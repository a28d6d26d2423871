/*
 * Code-behind for a WPF UserControl whose constructor only calls InitializeComponent to load its
 * XAML content.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.Controls
{
	/// <summary>
	/// Interaction logic for MbsStartupControl.xaml
	/// </summary>
	public partial class MbsStartupControl : UserControl
	{
		public MbsStartupControl()
		{
			this.InitializeComponent();
		}
	}
}
