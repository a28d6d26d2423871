using System.Windows.Controls;

namespace LorvaTia.Controls.Options
{
	/// <summary>The Logging options page (its view model is LoggingOptionsControlVM).</summary>
	public partial class LoggingOptionsControl : UserControl
	{
		public LoggingOptionsControl()
		{
			InitializeComponent();
		}
	}
}
