/*
 * Implements ICommand with delegates. Each convenience constructor builds a
 * CustomCommandParameters and chains into the constructor that takes one. That constructor copies
 * the execute delegate, keeps the optional predicate, and creates a KeyGesture only for a key
 * other than Key.None. CanExecuteChanged hands subscribers to CommandManager.RequerySuggested, so
 * WPF decides when CanExecute is asked again, and the class never raises the event itself.
 */
using System.Globalization;
using System.Reflection;
using System;
using System.Windows.Input;

namespace TorbeRo.Shared.WPF
{
    [Obfuscation(Exclude = true)]
    public class CustomCommand : ICommand
    {
        private readonly Func<object, bool> m_canExecuteMethod;

        public Action<object> ExecuteMethod { get; set; }

        public KeyGesture Gesture { get; set; }
        /// <summary>
        /// Returns an empty string when no shortcut was set; otherwise returns the gesture's text
        /// in the current UI culture.
        /// </summary>
        public string GestureText { get { return Gesture == null ? string.Empty : Gesture.GetDisplayStringForCulture(CultureInfo.CurrentUICulture); } }

        public bool CanExecute(object parameter)
        {
            if (m_canExecuteMethod == null)
            {
                return true;
            }

            return m_canExecuteMethod(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Does not call CanExecute itself, and does nothing when no delegate is set.
        /// </summary>
        public void Execute(object parameter)
        {
            if (ExecuteMethod == null)
            {
                return;
            }

            ExecuteMethod(parameter);
        }

        public CustomCommand(Action<object> executeMethod)
            : this(new CustomCommandParameters()
            {
                ExecuteMethod = executeMethod
            })
        {
        }

        public CustomCommand(Action<object> executeMethod, Key shortcutKey, ModifierKeys shortcutModifierKeys)
            : this(new CustomCommandParameters()
            {
                ExecuteMethod = executeMethod,
                ShortcutKey = shortcutKey,
                ShortcutModifierKeys = shortcutModifierKeys
            })
        {
        }


        /// <summary>
        /// A null parameters object throws here. ShortcutModifierKeys is ignored when ShortcutKey
        /// is Key.None, which is also its default, so leaving the key unset gives no gesture. The
        /// KeyGesture constructor throws for some combinations, such as a letter key with no
        /// modifier.
        /// </summary>
        public CustomCommand(CustomCommandParameters parameters)
        {
            ExecuteMethod = parameters.ExecuteMethod;

            if (parameters.ShortcutKey != Key.None)
            {
                Gesture = new KeyGesture(parameters.ShortcutKey, parameters.ShortcutModifierKeys);
            }

            if (parameters.CanExecuteMethod != null)
            {
                m_canExecuteMethod = parameters.CanExecuteMethod;
            }
        }
    }


    [Obfuscation(Exclude = true)]
    public class CustomCommandParameters
    {
        public Action<object> ExecuteMethod { get; set; }

        public Key ShortcutKey { get; set; }

        public ModifierKeys ShortcutModifierKeys { get; set; }

        public Func<object, bool> CanExecuteMethod { get; set; }
    }
}
