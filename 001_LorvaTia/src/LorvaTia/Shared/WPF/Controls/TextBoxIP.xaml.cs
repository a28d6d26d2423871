/*
 * Edits a dotted four-part address through four segment boxes, kept as integer dependency
 * properties SegmentOne to SegmentFour, with the joined text held in Value. The two sides stay in
 * sync both ways: each segment change calls UpdateValue to rebuild Value, and each Value change
 * calls ParseToIntIp to split it and write the segments back. startParseValue blocks UpdateValue
 * while a parse writes segments, so half-updated segments are never written back into Value. The
 * KeyDown handler records the active box in currentSegment and moves focus between boxes when the
 * caret reaches an edge.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorvaTia.Shared.WPF.Controls
{
    /// <summary>
    ///     An IP Address control.
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class TextBoxIP : UserControl
    {
        /// <summary>
        /// Only the top-row digit keys are listed, so digits typed on the numeric keypad never
        /// trigger the automatic move to the next box.
        /// </summary>
        private static readonly List<Key> DigitKeys = new List<Key> { Key.D0, Key.D1, Key.D2, Key.D3, Key.D4, Key.D5, Key.D6, Key.D7, Key.D8, Key.D9 };
        private static readonly List<Key> MoveForwardKeys = new List<Key> { Key.Right };
        private static readonly List<Key> MoveBackwardKeys = new List<Key> { Key.Left };
        private static readonly List<Key> OtherAllowedKeys = new List<Key> { Key.Tab, Key.Delete };
        /// <summary>
        /// The segments default to 0, and a change to any of them rebuilds Value through its
        /// callback.
        /// </summary>
        public static readonly DependencyProperty SegmentOneProperty =
            DependencyProperty.Register("SegmentOne", typeof(Int32), typeof(TextBoxIP), new UIPropertyMetadata(0, new PropertyChangedCallback(SegmentOneChanged)));
        public static readonly DependencyProperty SegmentTwoProperty =
            DependencyProperty.Register("SegmentTwo", typeof(Int32), typeof(TextBoxIP), new UIPropertyMetadata(0, new PropertyChangedCallback(SegmentTwoChanged)));
        public static readonly DependencyProperty SegmentThreeProperty =
            DependencyProperty.Register("SegmentThree", typeof(Int32), typeof(TextBoxIP), new UIPropertyMetadata(0, new PropertyChangedCallback(SegmentThreeChanged)));
        public static readonly DependencyProperty SegmentFourProperty =
            DependencyProperty.Register("SegmentFour", typeof(Int32), typeof(TextBoxIP), new UIPropertyMetadata(0, new PropertyChangedCallback(SegmentFourChanged)));
        /// <summary>
        /// Value defaults to an empty string, which ParseToIntIp treats as a reset of all four
        /// segments to 0.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(TextBoxIP), new UIPropertyMetadata("", new PropertyChangedCallback(ValueChanged)));

        /// <summary>
        /// True only while ParseToIntIp writes segments; UpdateValue returns early while it is set.
        /// </summary>
        private bool startParseValue = false;

        /// <summary>
        /// The segment box that last raised KeyDown, read by the Handle methods.
        /// </summary>
        private TextBox currentSegment;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TextBoxIP"/> class.
        /// </summary>
        public TextBoxIP()
            : base()
        {
            InitializeComponent();
        }

        #region Sort of private DependencyProperties (on UpdateValue)
        /// <summary>
        /// Gets or sets the segment one.
        /// </summary>
        /// <value>The segment one.</value>
        public int SegmentOne
        {
            get { return (int)GetValue(SegmentOneProperty); }
            set { this.SetValue(SegmentOneProperty, value); }
        }

        /// <summary>
        /// Runs after a change to SegmentOne and rebuilds Value unless a parse is under way; the
        /// other three callbacks do the same for their segments.
        /// </summary>
        private static void SegmentOneChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBoxIP self = obj as TextBoxIP;
            int value = (int)e.NewValue;
            self.UpdateValue();
        }

        /// <summary>
        /// Gets or sets the segment two.
        /// </summary>
        /// <value>The segment two.</value>
        public int SegmentTwo
        {
            get { return (int)GetValue(SegmentTwoProperty); }
            set { this.SetValue(SegmentTwoProperty, value); }
        }

        private static void SegmentTwoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBoxIP self = obj as TextBoxIP;
            int value = (int)e.NewValue;
            self.UpdateValue();
        }

        /// <summary>
        /// Gets or sets the segment three.
        /// </summary>
        /// <value>The segment three.</value>
        public int SegmentThree
        {
            get { return (int)GetValue(SegmentThreeProperty); }
            set { this.SetValue(SegmentThreeProperty, value); }
        }

        private static void SegmentThreeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBoxIP self = obj as TextBoxIP;
            int value = (int)e.NewValue;
            self.UpdateValue();
        }

        /// <summary>
        /// Gets or sets the segment four.
        /// </summary>
        /// <value>The segment four.</value>
        public int SegmentFour
        {
            get { return (int)GetValue(SegmentFourProperty); }
            set { this.SetValue(SegmentFourProperty, value); }
        }

        private static void SegmentFourChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBoxIP self = obj as TextBoxIP;
            int value = (int)e.NewValue;
            self.UpdateValue();
        }
        #endregion

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// WPF raises this only when the new value differs from the old one, and UpdateValue
        /// compares before it assigns, so Value and the segments do not update each other in an
        /// endless loop.
        /// </summary>
        private static void ValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBoxIP self = obj as TextBoxIP;
            self.ParseToIntIp((string)e.NewValue);
        }

        private void ParseToIntIp(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string[] parseIp = value.Split(new char[] { '.' });
                if (parseIp.Length == 4)
                {
                    startParseValue = true;
                    int num = 0;
                    num = ParseTonInt(parseIp[0]);
                    if (num != SegmentOne)
                    {
                        SegmentOne = num;
                    }
                    num = ParseTonInt(parseIp[1]);
                    if (num != SegmentTwo)
                    {
                        SegmentTwo = num;
                    }
                    num = ParseTonInt(parseIp[2]);
                    if (num != SegmentThree)
                    {
                        SegmentThree = num;
                    }
                    num = ParseTonInt(parseIp[3]);
                    if (num != SegmentFour)
                    {
                        SegmentFour = num;
                    }
                    startParseValue = false;
                }
            }
            else
            {
                // Reset under the same guard, so the cleared Value is not rewritten as 0.0.0.0.
                startParseValue = true;
                SegmentOne = 0;
                SegmentTwo = 0;
                SegmentThree = 0;
                SegmentFour = 0;
                startParseValue = false;
            }
        }

        private void UpdateValue()
        {
            if (startParseValue)
            {
                return;
            }
            string ipaddress = SegmentOne + "." + SegmentTwo + "." + SegmentThree + "." + SegmentFour;
            if (this.Value != ipaddress)
            {
                this.Value = ipaddress;
            }
        }

        /// <summary>
        /// Only the first three characters are parsed, so "1234" gives 123, while "abc" or an empty
        /// part gives 0. The range is not limited, so "999" gives 999.
        /// </summary>
        private int ParseTonInt(string str)
        {
            if (!string.IsNullOrEmpty(str) && str.Length > 3)
            {
                str = str.Substring(0, 3);
            }
            int num;
            if (Int32.TryParse(str, out num))
            {
                return num;
            }
            else
            {
                return 0;
            }
        }

        #region tbxSegmentOne events

        private void tbxSegment_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void tbxSegment_TextInput(object sender, TextCompositionEventArgs e)
        {

        }

        /// <summary>
        /// Digits, Left, Right and Backspace are sent to their handlers; other keys pass through
        /// unchanged, because these lists only decide when focus moves and do not filter input.
        /// </summary>
        private void tbxSegment_KeyDown(object sender, KeyEventArgs e)
        {
            currentSegment = sender as TextBox;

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
        /// KeyDown comes before the typed character is inserted, so the check sees the old text: a
        /// fourth digit typed into a full box such as "192", with the caret at the end and nothing
        /// selected, moves focus to the next box.
        /// </summary>
        private void HandleDigitPress()
        {
            if (null != currentSegment)
            {
                if (currentSegment.Text.Length == 3 && currentSegment.CaretIndex == 3 && currentSegment.SelectedText.Length == 0)
                {
                    MoveFocusToNextSegment(currentSegment);
                }
            }
        }

        /// <summary>
        /// Backspace at the very start with no selection moves focus back; this code deletes no
        /// character itself.
        /// </summary>
        private void HandleBackspaceKeyPress()
        {
            if (null != currentSegment)
            {
                if (currentSegment.CaretIndex == 0 && currentSegment.SelectedText.Length == 0)
                {
                    MoveFocusToPreviousSegment(currentSegment);
                }
            }
        }

        /// <summary>
        /// Unlike Backspace, Left moves back at caret 0 even when text is selected.
        /// </summary>
        private void HandleBackwardKeyPress()
        {
            if (null != currentSegment)
            {
                if (currentSegment.CaretIndex == 0)
                {
                    MoveFocusToPreviousSegment(currentSegment);
                }
            }
        }

        /// <summary>
        /// In an empty box the caret index and length are both 0, so Right moves forward at once.
        /// </summary>
        private void HandleForwardKeyPress()
        {
            if (null != currentSegment)
            {
                if (currentSegment.CaretIndex == currentSegment.Text.Length)
                {
                    MoveFocusToNextSegment(currentSegment);
                }
            }
        }

        /// <summary>
        /// The first box never moves focus back, so Left or Backspace there stays inside the
        /// control. The selection is cleared before focus moves to the element that comes before it
        /// in keyboard navigation order.
        /// </summary>
        private void MoveFocusToPreviousSegment(TextBox currentTextBox)
        {
            if (!ReferenceEquals(currentTextBox, tbxSegmentOne))
            {
                currentTextBox.SelectionLength = 0;
                currentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        /// <summary>
        /// The last box never moves focus forward, so extra digits or Right at its end keep focus
        /// in the fourth box.
        /// </summary>
        private void MoveFocusToNextSegment(TextBox currentTextBox)
        {
            if (!ReferenceEquals(currentTextBox, tbxSegmentFour))
            {
                currentTextBox.SelectionLength = 0;
                currentTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        #endregion

    }
}
