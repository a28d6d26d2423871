/*
 * An IPv4-style input made of segment text boxes, with tbxSegmentOne first and tbxSegmentFour
 * last. It exposes four int dependency properties and a string Value that are kept in sync in both
 * directions. Changing any segment calls UpdateValue, which writes "a.b.c.d" to Value. Changing
 * Value calls ParseToIntIp, which splits the text and assigns the segments, while the
 * startParseValue flag holds back UpdateValue until all four segments are set. Key handlers store
 * the active box in currentSegment and move focus between boxes when the caret reaches an edge.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorbeRo.Shared.WPF.Controls
{
    /// <summary>
    /// Логика взаимодействия для TextBoxIP.xaml
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class TextBoxIP : System.Windows.Controls.UserControl
    {
        public TextBoxIP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Первый сегмент ip адреса
        /// </summary>
        public int SegmentOne
        {
            get { return (int)GetValue(SegmentOneProperty); }
            set { SetValue(SegmentOneProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SegmentOne.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SegmentOneProperty =
            DependencyProperty.Register("SegmentOne", typeof(int), typeof(TextBoxIP), new UIPropertyMetadata(0,
                SegmentOneChanged));

        /// <summary>
        /// Dependency property callbacks fire only when the stored value actually changes; each
        /// segment callback rebuilds Value from all four segments.
        /// </summary>
        private static void SegmentOneChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ipUc = obj as TextBoxIP;
            var newValue = (int)e.NewValue;
            ipUc?.UpdateValue();
        }

        /// <summary>
        /// Второй сегмент ip адреса
        /// </summary>
        public int SegmentTwo
        {
            get { return (int)GetValue(SegmentTwoProperty); }
            set { SetValue(SegmentTwoProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SegmentTwo.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SegmentTwoProperty =
            DependencyProperty.Register("SegmentTwo", typeof(int), typeof(TextBoxIP), new UIPropertyMetadata(0,
                SegmentTwoChanged));

        private static void SegmentTwoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ipUc = obj as TextBoxIP;
            var newValue = (int)e.NewValue;
            ipUc.UpdateValue();
        }

        /// <summary>
        /// Третий сегмент ip адреса
        /// </summary>
        public int SegmentThree
        {
            get { return (int)GetValue(SegmentThreeProperty); }
            set { SetValue(SegmentThreeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SegmentThree.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SegmentThreeProperty =
            DependencyProperty.Register("SegmentThree", typeof(int), typeof(TextBoxIP), new UIPropertyMetadata(0,
                SegmentThreeChanged));

        private static void SegmentThreeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ipUc = obj as TextBoxIP;
            var newValue = (int)e.NewValue;
            ipUc.UpdateValue();
        }


        /// <summary>
        /// Четвертый сегмент ip адреса
        /// </summary>
        public int SegmentFour
        {
            get { return (int)GetValue(SegmentFourProperty); }
            set { SetValue(SegmentFourProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SegmentFour.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SegmentFourProperty =
            DependencyProperty.Register("SegmentFour", typeof(int), typeof(TextBoxIP), new UIPropertyMetadata(0,
                SegmentFourChanged));

        private static void SegmentFourChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ipUc = obj as TextBoxIP;
            var newValue = (int)e.NewValue;
            ipUc.UpdateValue();
        }

        /// <summary>
        /// Значение для сериализации
        /// </summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(TextBoxIP), new UIPropertyMetadata("",
                ValueChanged));

        private static void ValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ipUc = obj as TextBoxIP;
            var newValue = (string)e.NewValue;
            ipUc.ParseToIntIp(newValue);
        }

        /// <summary>
        /// Парсинг ip адреса в интовые значения
        /// </summary>
        /// <param name="value"></param>
        private void ParseToIntIp(string value)
        {
            // Only text with exactly four dot-separated parts is applied. Input such as "10.0.1"
            // or "1.2.3.4.5" leaves the segments as they were.
            if (!string.IsNullOrEmpty(value))
            {
                var segments = value.Split('.');
                if (segments.Length == 4)
                {
                    startParseValue = true;
                    var tmp = 0;
                    tmp = ParseTonInt(segments[0]);
                    if (tmp != SegmentOne)
                    {
                        SegmentOne = tmp;
                    }
                    tmp = ParseTonInt(segments[1]);
                    if (tmp != SegmentTwo)
                    {
                        SegmentTwo = tmp;
                    }
                    tmp = ParseTonInt(segments[2]);
                    if (tmp != SegmentThree)
                    {
                        SegmentThree = tmp;
                    }
                    tmp = ParseTonInt(segments[3]);
                    if (tmp != SegmentFour)
                    {
                        SegmentFour = tmp;
                    }
                    startParseValue = false;
                }
            }
            else
            {
                SegmentOne = 0;
                SegmentTwo = 0;
                SegmentThree = 0;
                SegmentFour = 0;
            }
        }

        /// <summary>
        /// True only while ParseToIntIp assigns segments from a four-part string.
        /// </summary>
        private bool startParseValue;

        /// <summary>
        /// Обнавление значения для сериализации
        /// </summary>
        private void UpdateValue()
        {
            if (startParseValue)
            {
                return;
            }
            var ipAddressResult = $"{SegmentOne}.{SegmentTwo}.{SegmentThree}.{SegmentFour}";
            if (this.Value != ipAddressResult)
            {
                this.Value = ipAddressResult;
            }
        }

        /// <summary>
        /// Парсинг строки в инт
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int ParseTonInt(string str)
        {
            // Input is cut to its first three characters before parsing: "1234" gives 123, "-5"
            // gives -5, and text that is not a number, such as "ab", gives 0. Values up to 999 can
            // therefore pass.
            if (!string.IsNullOrEmpty(str) && str.Length > 3)
            {
                str = str.Substring(0, 3);
            }
            if (int.TryParse(str, out int result))
            {
                return result;
            }
            return 0;
        }

        private void tbxSegment_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only top-row digit keys are listed, so NumPad digits never trigger auto-advance.
        /// </summary>
        private static readonly List<Key> DigitKeys = new List<Key>
                                                          {
                                                              Key.D0,
                                                              Key.D1,
                                                              Key.D2,
                                                              Key.D3,
                                                              Key.D4,
                                                              Key.D5,
                                                              Key.D6,
                                                              Key.D7,
                                                              Key.D8,
                                                              Key.D9
                                                          };

        private static readonly List<Key> MoveForwardKeys = new List<Key> { Key.Right };
        private static readonly List<Key> MoveBackwardKeys = new List<Key> { Key.Left };
        private static readonly List<Key> OtherAllowedKeys = new List<Key> { Key.Tab, Key.Delete };
        /// <summary>
        /// The segment box that raised the latest KeyDown; the Handle methods read it instead of
        /// taking a parameter.
        /// </summary>
        private TextBox currentSegment;

        private void tbxSegment_TextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// No branch sets e.Handled, so the key still reaches the text box after focus may have
        /// moved. KeyDown runs before text input, so every check sees the text as it was before the
        /// key took effect.
        /// </summary>
        private void tbxSegment_KeyDown(object sender, KeyEventArgs e)
        {
            this.currentSegment = sender as TextBox;

            if (DigitKeys.Contains(e.Key))
            {
                HandleDigitPress();
            }
            else if (MoveBackwardKeys.Contains(e.Key))
            {
                HandleBackwardKeyPress();
            }
            else if (MoveForwardKeys.Contains(e.Key))
            {
                HandleForwardKeyPress();
            }
            else if (e.Key == Key.Back)
            {
                HandleBackspaceKeyPress();
            }
        }

        /// <summary>
        /// A box holding "192" with the caret at 3 and nothing selected passes focus to the next
        /// box; "19" stays put. The pressed digit is not yet part of Text when this check runs.
        /// </summary>
        private void HandleDigitPress()
        {
            if ((this.currentSegment != null)
                && this.currentSegment.Text.Length == 3
                && this.currentSegment.CaretIndex == 3
                && this.currentSegment.SelectedText.Length == 0)
            {
                this.MoveFocusToNextSegment(this.currentSegment);
            }
        }

        /// <summary>
        /// Backspace at the very start with no selection moves back one box; the check does not
        /// depend on any text being deleted.
        /// </summary>
        private void HandleBackspaceKeyPress()
        {
            if ((this.currentSegment != null)
                && this.currentSegment.CaretIndex == 0
                && this.currentSegment.SelectedText.Length == 0)
            {
                this.MoveFocusToPreviousSegment(this.currentSegment);
            }
        }

        /// <summary>
        /// Left at position 0 moves back even when text is selected, unlike Backspace.
        /// </summary>
        private void HandleBackwardKeyPress()
        {
            if ((this.currentSegment != null) && this.currentSegment.CaretIndex == 0)
            {
                this.MoveFocusToPreviousSegment(this.currentSegment);
            }
        }

        /// <summary>
        /// Right moves forward only when the caret is past the last character, so an empty box
        /// moves forward at once.
        /// </summary>
        private void HandleForwardKeyPress()
        {
            if ((this.currentSegment != null)
                && this.currentSegment.CaretIndex == this.currentSegment.Text.Length)
            {
                this.MoveFocusToNextSegment(this.currentSegment);
            }
        }

        /// <summary>
        /// Focus moves in tab order; the first box is exempt so Left or Backspace cannot leave the
        /// control. Clearing SelectionLength drops any selection in the box being left.
        /// </summary>
        private void MoveFocusToPreviousSegment(TextBox currentTextBox)
        {
            if (!ReferenceEquals(currentTextBox, this.tbxSegmentOne))
            {
                currentTextBox.SelectionLength = 0;
                currentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        /// <summary>
        /// The last box is exempt, so typing or pressing Right in it never pushes focus out of the
        /// control.
        /// </summary>
        private void MoveFocusToNextSegment(TextBox currentTextBox)
        {
            if (!ReferenceEquals(currentTextBox, this.tbxSegmentFour))
            {
                currentTextBox.SelectionLength = 0;
                currentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
