using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorvaTia.Controls.Options
{
    /// <summary>
    /// Static helpers that keep a TextBox to whole numbers; a null validator falls back to
    /// TextIsValid with no bounds.
    /// </summary>
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.ControlFlowAll + "," + Features.Renaming + ","
                           + Features.RenamingForCecil + ",!ApplyToMembers," + Features.Tamper, Exclude = false, ApplyToMembers = false)]
    public class NumericTextBox
    {
        #region nested types
        
        /// <summary> 
        /// Validates the given string.
        /// </summary>
        public delegate bool TextValidator(string str);

        #endregion nested types

        /// <summary>
        /// Resolves any validator. If none is set (fx not registered validator),
        /// we register the default integer validator.
        /// </summary>
        /// <param name="validate"></param>
        private static void ResolveValidate(ref TextValidator validate)
        {
            if ( validate == null )
            {
                validate = delegate( string text )
                {
                    //Default one, which validates digits only.
                    return TextIsValid(text);
                };
            }
        }


        /// <summary>
        /// Validates that the specified text is an integer within the optional bounds.
        /// </summary>
        /// <returns>Is text an integer within the bounds.</returns>
        public static bool TextIsValid(string text, int? minValue = null, int? maxValue = null)
        {
            // Any character other than ASCII 0-9 fails, so signs, spaces and separators are
            // rejected.
            var regexInt = new System.Text.RegularExpressions.Regex("[^0-9]+");

            if (regexInt.IsMatch(text))
            {
                return false;
            }

            int val;
            // Digits alone can still exceed Int32.MaxValue, and an empty string fails here too.
            if (!Int32.TryParse(text, out val))
            {
                return false;
            }

            // Bounds are inclusive: with min 1 and max 10, "10" passes and "0" and "11" fail.
            if (minValue != null && val < minValue)
            {
                return false;
            }

            if (maxValue != null && val > maxValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called before text input comes into the TextBox.
        /// </summary>
        public static void OnPreviewTextInput(object sender, TextCompositionEventArgs e, TextValidator validate)
        {
            ResolveValidate(ref validate);
            // Handling the event drops the typed text, so every typed chunk must pass alone.
            e.Handled = !validate(e.Text);
        }

        /// <summary>
        /// Called when the user is pasting from the clipboard.
        /// </summary>
        public static void OnPasting(object sender, DataObjectPastingEventArgs e, TextValidator validate)
        {
            // A paste with no string form is always cancelled.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string text = (String)e.DataObject.GetData(typeof(String));

                ResolveValidate(ref validate);
                if (!validate(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }


        /// <summary>
        /// Returns the text before the key acts, for PreviewKeyUp to restore; null when the sender
        /// is not a TextBox.
        /// </summary>
        public static string PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            
            return textBox == null ? null : textBox.Text;
        }
        /// <summary>
        /// Catches edits that skip text input, such as deletions, by restoring lastValue when the
        /// new text fails.
        /// </summary>
        public static void PreviewKeyUp( object sender, KeyEventArgs e, TextValidator validate, string lastValue )
        {
            var textBox = sender as TextBox;
            if ( textBox == null )
            {
                return;
            }

            ResolveValidate(ref validate);

            // Under the default validator an empty box fails, so deleting the last digit brings it
            // back.
            if ( !validate(textBox.Text) )
            {
                textBox.Text = lastValue;
            }
        }
    }

    /// <summary>
    /// Static helpers that keep spaces out of a TextBox while still allowing it to be empty.
    /// </summary>
    [Obfuscation(Feature = Features.Obfuscation + "," + Features.ControlFlowAll + "," + Features.Renaming + ","
                           + Features.RenamingForCecil + ",!ApplyToMembers," + Features.Tamper, Exclude = false, ApplyToMembers = false)]
    public class NoSpaceTextBox
    {
       
       
        private static bool Validate( string text )
        {
            // Null and empty text count as valid, so clearing the box is allowed.
            if ( String.IsNullOrEmpty(text) )
            {
                return true;
            }
            // Only the plain space character is checked; tabs and other whitespace pass.
            return text.IndexOf(' ') < 0;
        }

        /// <summary>
        /// Called before text input comes into the TextBox.
        /// </summary>
        public static void OnPreviewTextInput( object sender, TextCompositionEventArgs e )
        {
            e.Handled = !Validate(e.Text);
        }

        /// <summary>
        /// Called when the user is pasting from the clipboard.
        /// </summary>
        public static void OnPasting( object sender, DataObjectPastingEventArgs e )
        {
            if ( e.DataObject.GetDataPresent(typeof(String)) )
            {
                var text = ( String ) e.DataObject.GetData(typeof(String));

                if ( !Validate(text) )
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// A held Space is also blocked, so keys pressed while Space is down are swallowed too.
        /// </summary>
        public static void PreviewKeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Space || Keyboard.IsKeyDown( Key.Space ) )
            {
                e.Handled = true;
            }
        }
    }
}
