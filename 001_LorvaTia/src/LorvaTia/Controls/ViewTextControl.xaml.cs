using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>Shows a read-only text (ViewTextControlVM, set in the XAML).</summary>
	public partial class ViewTextControl : UserControl
	{
		public ViewTextControl()
		{
			InitializeComponent();
		}
	}
}
