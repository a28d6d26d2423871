using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>The about box (AboutVM, set in the XAML): product, build, licence state, EULA.</summary>
	public partial class AboutControl : UserControl
	{
		public AboutControl()
		{
			InitializeComponent();
		}
	}
}
