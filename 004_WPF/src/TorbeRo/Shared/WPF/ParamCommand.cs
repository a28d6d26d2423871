/*
 * Plain fields read by RelayCommand's constructor: an execute delegate, a parameterless
 * can-execute predicate, and an optional shortcut key with modifiers.
 */
using System.Reflection;
using System.Windows.Input;
using System;
using System.Windows;

namespace TorbeRo.Shared.WPF
{
    [Obfuscation(Exclude = true)]
    public class ParamCommand
    {
        public System.Func<bool> _canExecute;
        public Key _shortcutKey;
        public ModifierKeys _shortcutModifierKeys;

        public Action<object> _execute { get; set; }
    }
}
