/*
 * Code-behind for a password view that takes its view model through the constructor and, on load,
 * focuses the current-password input if that input is shown, otherwise the new-password input.
 */
using System.Windows;
using System.Windows.Controls;
using LorvaTia.ViewModel.Options;

public partial class CreatePasswordControl : UserControl
{
  public CreatePasswordControl(
    CreatePasswordVM dataContext)
  {
    InitializeComponent();
    DataContext = dataContext;
  }

  #region Event Handlers

  private void
    OnLoaded(object sender, RoutedEventArgs args)
  {
    var dataContext = (CreatePasswordVM)DataContext;
    if (dataContext.ShowCurrentPassword) currentPasswordEye.pswInput.Focus();
    else newPasswordEye.pswInput.Focus();
  }

  #endregion
}
