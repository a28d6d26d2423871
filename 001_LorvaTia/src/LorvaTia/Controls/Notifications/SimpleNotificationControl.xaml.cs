/*
 * Code-behind for a notification. Clicking it runs the view model's OpenCommand with a null
 * parameter when one is set, then closes OwnerWindow whether or not a command ran.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LorvaTia.Controls.Notifications
{
  /// <summary>
  /// Interaction logic for SimpleNotificationControl.xaml
  /// </summary>
  [Obfuscation]
  public partial class SimpleNotificationControl : UserControl
  {
    public SimpleNotificationControl()
    {
      InitializeComponent();
    }

    private void NotificationWindow_MouseLeftButtonDown(object sender, EventArgs e)
    {
      var dataContext = (ViewModel.Notifications.SimpleNotificationVM)DataContext;
      if (dataContext.OpenCommand != null) dataContext.OpenCommand.Execute(null);
      dataContext.OwnerWindow.Close();
    }
  }
}
