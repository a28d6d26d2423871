using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>Check for updates, download and install (CheckNewVersionVM, set in the XAML).</summary>
	public partial class CheckNewVersionControl : UserControl
	{
		public CheckNewVersionControl()
		{
			InitializeComponent();
		}
	}
}
