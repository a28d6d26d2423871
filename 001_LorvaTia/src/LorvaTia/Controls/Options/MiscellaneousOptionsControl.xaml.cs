/*
 * Code-behind for an options view whose numeric text box handlers all pass through to the shared
 * NumericTextBox helper. Key-down stores the text the helper returns, and key-up passes that
 * stored text back to the helper, so each key-up depends on the key-down before it.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.Controls.Options
{
  /// <summary>
  /// Interaction logic for MiscellaneousOptionsControl.xaml
  /// </summary>
  [Obfuscation]
  public partial class MiscellaneousOptionsControl : UserControl
  {
    /// <summary>
    /// Holds the value from NumericTextBox.PreviewKeyDown between a key's down and up events.
    /// </summary>
    private String m_lastNumericTextBoxValue;

    #region Constructors

    public
      MiscellaneousOptionsControl()
    {
      InitializeComponent();
    }

    #endregion

    #region Event Handlers

    private void
      NumericTextBox_OnPasting(object sender, DataObjectPastingEventArgs e)
    {
      NumericTextBox.OnPasting(sender, e, null);
    }

    private void
      NumericTextBox_OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
      NumericTextBox.OnPreviewTextInput(sender, e, null);
    }

    private void
      NumericTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      m_lastNumericTextBoxValue = NumericTextBox.PreviewKeyDown(sender, e);
    }

    private void
      NumericTextBox_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
      NumericTextBox.PreviewKeyUp(sender, e, null, m_lastNumericTextBoxValue);
    }

    #endregion
  }
}
