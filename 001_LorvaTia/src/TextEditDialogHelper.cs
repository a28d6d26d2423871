/*
 * Edits a text box in a modal InputDialog. The dialog opens with the box's text and an empty label
 * and allows empty input. Only OK writes the result back, and exceptions are logged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LorvaTia.Controls;

public class
  TextEditDialogHelper
{
  #region Public Methods

  public static void
    EditText(System.Windows.Forms.IWin32Window owner, TextBox sourceTextBox)
  {
    try
    {
      using (var currDlg = new InputDialog())
      {
        currDlg.SetLabel(string.Empty);
        currDlg.Value = sourceTextBox.Text;
        currDlg.SetAllowEmpty(true);

        if (currDlg.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
        {
          sourceTextBox.Text = currDlg.Value;
        }
      }
    }
    catch (Exception exc)
    {
      LogHelper.LogInfo("Error", exc);
    }
  }

  #endregion
}
