/*
 * Code-behind for a WPF UserControl whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using GalroLio.Common;
namespace LorvaTia.Controls
{
    /// <summary>
    /// Interaction logic for EnterInvitationControl.xaml
    /// </summary>
	public partial class EnterInvitationControl : UserControl
	{
		public EnterInvitationControl()
		{
			this.InitializeComponent();
        }
    }
}
