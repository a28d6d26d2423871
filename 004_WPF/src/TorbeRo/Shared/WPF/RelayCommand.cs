/*
 * Has the same command shape as CustomCommand, but is built from a ParamCommand. Its predicate
 * takes no argument, so the command parameter never affects CanExecute. CanExecuteChanged is again
 * tied to CommandManager.RequerySuggested.
 */
using System.Reflection;
using System.Globalization;
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace TorbeRo.Shared.WPF
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other
    /// objects by invoking delegates. The default return value for the
    /// CanExecute method is 'true'.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class RelayCommand : ICommand
    {
        #region Fields

        private Func<bool> canExecuteEvaluator;

        #endregion // Fields

        #region Properties

        public Action<object> ExecuteMethod { get; set; }

        public KeyGesture Gesture { get; set; }
        public string GestureText { get { return Gesture == null ? string.Empty : Gesture.GetDisplayStringForCulture(CultureInfo.CurrentUICulture); } }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion // Properties

        #region Constructors

        public RelayCommand(ParamCommand p_params)
        {
            // The lambda reads p_params._execute when the command runs, not at construction, so a
            // later change to that ParamCommand takes effect. ExecuteMethod is therefore non-null
            // after construction, and the null check in Execute matters only if the property is
            // reassigned.
            ExecuteMethod = (parameter) => p_params._execute(parameter);

            if (p_params._canExecute != null)
            {
                canExecuteEvaluator = p_params._canExecute;
            }

            // Modifier keys are dropped when the key is Key.None, the field's default.
            if (p_params._shortcutKey != Key.None)
            {
                Gesture = new KeyGesture(p_params._shortcutKey, p_params._shortcutModifierKeys);
            }

        }

        #endregion // Constructors

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            if (canExecuteEvaluator == null)
            {
                return true;
            }

            return canExecuteEvaluator();
        }



        public void Execute(object parameter)
        {
            if (ExecuteMethod == null)
            {
                return;
            }

            ExecuteMethod(parameter);
        }


        #endregion // ICommand Members
    }
}
