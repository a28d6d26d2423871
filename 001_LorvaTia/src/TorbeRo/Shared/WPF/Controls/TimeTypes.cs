/*
 * Defines the time parts (hours, minutes, seconds) a control can focus, and exposes each enum
 * member through a read-only static property returning that constant.
 */
namespace TorbeRo.Shared.WPF.Controls
{
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;

    [Obfuscation(Feature = "renaming")]
    public class TimeTypes
    {
        [Obfuscation(Feature = "renaming")]
        public enum TypeFocus
        {
            /// <summary>
            /// Hours is fixed at 0, so Minutes and Second take the implicit values 1 and 2.
            /// </summary>
            Hours = 0,
            Minutes,
            Second
        }

        public static TypeFocus HoursDef
        {
            get { return TypeFocus.Hours; }
        }

        public static TypeFocus MinutesDef
        {
            get { return TypeFocus.Minutes; }
        }

        public static TypeFocus SecondDef
        {
            get { return TypeFocus.Second; }
        }
    }
}
