/*
 * Code-behind for an incoming-connection confirmation view that passes UI events to its
 * InConnectionConfirmationVM. While the refusal-message box has keyboard focus, the view model's
 * OkButtonIsDefault is false, and losing focus sets it back to true. Clicking the computer name
 * calls ShowHideProviderInfo.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorvaTia.ViewModel;

namespace LorvaTia.Controls
{
  /// <summary>
  /// Interaction logic for InConnectionConfirmationControl.xaml
  /// </summary>
  [Obfuscation]
  public partial class InConnectionConfirmationControl : UserControl
  {
    public InConnectionConfirmationControl()
    {
      InitializeComponent();
    }

    private void
      EnterRefusalMessage_OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      // The cast throws if DataContext is not an InConnectionConfirmationVM.
      var dataContext = (InConnectionConfirmationVM) DataContext;
      dataContext.OkButtonIsDefault = false;
    }

    private void
      EnterRefusalMessage_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      var dataContext = (InConnectionConfirmationVM) DataContext;
      dataContext.OkButtonIsDefault = true;
    }

    private void
      runComputerName_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      var dataContext = (InConnectionConfirmationVM)DataContext;
      dataContext.ShowHideProviderInfo();
    }
  }
}
