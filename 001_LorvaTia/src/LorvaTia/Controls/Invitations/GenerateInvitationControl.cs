/*
 * Code-behind for the invitation-generation view. It keeps the lifetime box to positive whole
 * numbers and lets Delete remove the selected invitations. Typed text is checked in
 * PreviewTextInput and pasted text in the Pasting handler. PreviewKeyDown and PreviewKeyUp work as
 * a pair to restore the earlier text when an edit leaves zero.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorvaTia.Controls.Invitations
{
  /// <summary>
  /// Interaction logic for GenerateInvitationControl.xaml
  /// </summary>
  [Obfuscation]
  public partial class GenerateInvitationControl : UserControl, ICastToolTipHost {
    public GenerateInvitationControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// True only if the text contains no non-digit characters; an empty string passes.
    /// </summary>
    private static bool IsTextAllowed(string text) {
      var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
      return !regex.IsMatch(text);
    }

    /// <summary>
    /// Parse failure leaves numVal at 0, so "00", "abc" and an overflowing "99999999999" are all
    /// rejected, while "007" is allowed.
    /// </summary>
    private static bool IsTextOnZeroAllowed(string text)
    {
      int numVal = 0;
      int.TryParse(text, out numVal);
      return !(numVal == 0);
    }

    private void txtLifetime_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      e.Handled = !IsTextAllowed(e.Text);

      TextBox textBox = (sender as TextBox);
      if (textBox != null) {
        int curVal = 0;
        int.TryParse(textBox.Text, out curVal);

        int newVal = 0;
        int.TryParse(e.Text, out newVal);

        // Adds the two values instead of joining the texts: typing "0" into an empty box gives 0+0
        // and is blocked, but typing "0" after "3" gives 3 and is allowed.
        if ((curVal + newVal) == 0)
          e.Handled = true;
      }
    }

    private string _lastValueNumeric = "";
    private void NumericTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
    {
      TextBox textBox = (sender as TextBox);
      if (textBox != null)
      {
        int curVal = -1;
        if (!string.IsNullOrEmpty(textBox.Text))
        {
          int.TryParse(textBox.Text, out curVal);

          // Failed parses also reach this branch, because TryParse sets curVal to 0. For example,
          // deleting the 1 from "10" leaves "0", and the text goes back to "10". Empty text is
          // left unchanged.
          if (curVal == 0)
            textBox.Text = _lastValueNumeric;
        }
      }
    }

    private void NumericTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      TextBox textBox = (sender as TextBox);
      if (textBox != null)
        _lastValueNumeric = textBox.Text;
    }

    private void txtLifetime_OnPasting(object sender, DataObjectPastingEventArgs e)
    {
      // Non-string data is refused. Pasted strings must be digits only and must parse to a nonzero
      // int.
      if(e.DataObject.GetDataPresent(typeof(String)))
      {
        String text = (String)e.DataObject.GetData(typeof(String));
        if (!IsTextOnZeroAllowed(text))
        {
          e.CancelCommand();
        }

        if (!IsTextAllowed(text))
        {
          e.CancelCommand();
        }
      }
      else
      {
        e.CancelCommand();
      }
    }

    public void
      ClearCastToolTip()
    {
      CastToolTipHelper.ClearCastToolTips(this);
    }

    private void GridActiveInvitations_OnPreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Delete)
      {
        var dataGrid = (DataGrid) sender;

        var dataContext = (ViewModel.GenerateInvitationVM) DataContext;

        // The selection is copied first so the deletes don't run while SelectedItems is being
        // enumerated.
        var paramList = new System.Collections.Generic.List<GalroLio.Common.RaInvitationConfigInfo>();
        foreach (var item in dataGrid.SelectedItems)
        {
          paramList.Add((GalroLio.Common.RaInvitationConfigInfo)item);
        }

        foreach (var item in paramList)
        {
          dataContext.DeleteInvitationInternal(item);
        }
      }
    }
  }
}
