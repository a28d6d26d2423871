using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>The window of an incoming command-line session (IncomingCommandLineConnectionVM, set in the XAML); App starts it when the service passes the application argument.</summary>
	public partial class IncomingCommandLineConnectionControl : UserControl
	{
		public IncomingCommandLineConnectionControl()
		{
			InitializeComponent();
		}
	}
}
