using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>The commands of the incoming command-line session (IncomingCommandLineVM, set in the XAML).</summary>
	public partial class CommandsView : UserControl
	{
		public CommandsView()
		{
			InitializeComponent();
		}
	}
}
