/*
 * Provides a numeric spinner built on a text box, whose value lives in the long dependency
 * property UpDownNum. Its change callback clamps the value to UpDownNumMinimum and
 * UpDownNumMaximum. The Up and Down arrow keys and the two buttons step it by one through MoveNum.
 * MaxLengthNum is copied onto the text box's MaxLength, and typed text that fails to parse has its
 * non-digits stripped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace LorvaTia.Shared.WPF.Controls
{
    /// <summary>
    /// NumericUpDown.xaml 的交互逻辑
    /// </summary>
    [System.Reflection.Obfuscation]
    public partial class NumericUpDown : UserControl
    {
        public NumericUpDown()
        {
            InitializeComponent();
        }
        #region Public Properties
        /// <summary>
        /// Defaults to Int64.MaxValue; its callback is empty, so lowering the maximum does not
        /// re-clamp the current value.
        /// </summary>
        public static readonly DependencyProperty UpDownNumMaximumProperty = DependencyProperty.Register("UpDownNumMaximum", typeof(long), typeof(NumericUpDown), new UIPropertyMetadata(Int64.MaxValue, OnUpDownNumMaximumChanged));

        public long UpDownNumMaximum
        {
            get
            {
                return (long)GetValue(UpDownNumMaximumProperty);
            }
            set
            {
                SetValue(UpDownNumMaximumProperty, value);
            }
        }
        private static void OnUpDownNumMaximumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// WPF does not call the change callback for the default value of 2, so the text box keeps
        /// its own MaxLength until MaxLengthNum is explicitly set.
        /// </summary>
        public static readonly DependencyProperty MaxLengthNumProperty = DependencyProperty.Register("MaxLengthNum", typeof(int), typeof(NumericUpDown), new UIPropertyMetadata(2, OnMaxLengthNumChanged));

        public int MaxLengthNum
        {
            get
            {
                return (int)GetValue(MaxLengthNumProperty);
            }
            set
            {
                SetValue(MaxLengthNumProperty, value);
            }
        }
        private static void OnMaxLengthNumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown _this = obj as NumericUpDown;
            if ((e.Property.Name == "MaxLengthNum") == true)
            {
                _this.upDownPercents.MaxLength = (int)e.NewValue;
            }
        }
        /// <summary>
        /// Defaults to Int64.MinValue; like the maximum, changing it leaves the current value
        /// alone.
        /// </summary>
        public static readonly DependencyProperty UpDownNumMinimumProperty = DependencyProperty.Register("UpDownNumMinimum", typeof(long), typeof(NumericUpDown), new UIPropertyMetadata(Int64.MinValue, OnUpDownNumMinimumChanged));
        public long UpDownNumMinimum
        {
            get
            {
                return (long)GetValue(UpDownNumMinimumProperty);
            }
            set
            {
                SetValue(UpDownNumMinimumProperty, value);
            }
        }
        private static void OnUpDownNumMinimumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
        }
        public static readonly DependencyProperty UpDownNumProperty = DependencyProperty.Register("UpDownNum", typeof(long), typeof(NumericUpDown), new UIPropertyMetadata(0L, OnUpDownNumChanged));
        public long UpDownNum
        {
            get
            {
                return (long)GetValue(UpDownNumProperty);
            }
            set
            {
                SetValue(UpDownNumProperty, value);
            }
        }
        /// <summary>
        /// Clamping sets UpDownNum again, which re-enters this callback with the clamped value, and
        /// that value passes both checks. For example, with a minimum of 0 and a maximum of 10,
        /// setting 12 stores 10. Both checks compare against the value that was originally set.
        /// </summary>
        private static void OnUpDownNumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown _this = obj as NumericUpDown;
            if ((e.Property.Name == "UpDownNum") == true)
            {
                long vl_UpDownNum = (long)e.NewValue;
                if (vl_UpDownNum < _this.UpDownNumMinimum)
                    _this.UpDownNum = _this.UpDownNumMinimum;
                if (vl_UpDownNum > _this.UpDownNumMaximum)
                    _this.UpDownNum = _this.UpDownNumMaximum;
            }
        }
        #endregion
        /// <summary>
        /// 获取上下键事件,并修改鼠标光标
        /// </summary>
        private void upDownPercents_PreviewKeyDown(object sender, KeyEventArgs args)
        {
            // Other keys pass through, and the event is not marked handled, so the text box still
            // receives the arrow key.
            bool vl_isDown = false;
            if (args.Key == Key.Down)
            {
                vl_isDown = true;
            }
            if (args.Key == Key.Down || args.Key == Key.Up)
            {
                MoveNum(vl_isDown);
            }
        }
        /// <summary>
        /// Text that fails int parsing is cleared when it is shorter than two characters and
        /// otherwise loses its non-digits. For example, "12a" becomes "12" and "x" becomes "". A
        /// leading minus sign parses, so "-5" is kept.
        /// </summary>
        private void upDownPercents_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox vl_TextBox = sender as TextBox;
            int _num = 0;
            if (!int.TryParse(vl_TextBox.Text, out _num))
            {
                string vl_msg = vl_TextBox.Text;
                if (vl_msg.Length < 2)
                {
                    vl_TextBox.Text = "";
                }
                else
                {
                    Regex regex = new Regex(@"\D");
                    vl_TextBox.Text = regex.Replace(vl_msg, "");
                }
                e.Handled = true;
            }
        }

        private void btnNumUp_Click(object sender, RoutedEventArgs e)
        {
            MoveNum(false);
        }

        private void btnNumDown_Click(object sender, RoutedEventArgs e)
        {
            MoveNum(true);
        }
        /// <summary>
        /// false adds one and true subtracts one; stepping past a bound is undone by the clamp in
        /// OnUpDownNumChanged.
        /// </summary>
        public void MoveNum(bool IsDown = false)
        {
            if (!IsDown)
            {
                UpDownNum = UpDownNum + 1;
            }
            if (IsDown)
            {
                UpDownNum = UpDownNum - 1;
            }
        }


    }
}
