using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>The start window of a managed install whose interface is off (DisabledGuiStartupVM, set in the XAML).</summary>
	public partial class DisabledGuiStartupControl : UserControl
	{
		public DisabledGuiStartupControl()
		{
			InitializeComponent();
		}
	}
}
