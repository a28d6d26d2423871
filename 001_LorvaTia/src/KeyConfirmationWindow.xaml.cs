/*
 * A user control that starts disabled once its XAML components are loaded.
 */
using System.Windows;
using System.Windows.Controls;

public partial class ExpandPanelView : UserControl
{
	public ExpandPanelView()
	{
		InitializeComponent();
		this.IsEnabled = false;
	}
}
