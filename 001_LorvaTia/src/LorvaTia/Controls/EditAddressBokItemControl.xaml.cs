using System.Windows.Controls;

namespace LorvaTia.Controls
{
	/// <summary>Edits one address-book contact (EditAddressBookControlVM, set in the XAML).</summary>
	public partial class EditAddressBokItemControl : UserControl
	{
		public EditAddressBokItemControl()
		{
			InitializeComponent();
		}
	}
}
