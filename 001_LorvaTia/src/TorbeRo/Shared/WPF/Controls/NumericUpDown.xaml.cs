/*
 * A numeric spinner whose long value UpDownNum moves by one through MoveNum on each Up or Down
 * arrow key and each button click. The UpDownNum change callback clamps every new value to the
 * minimum and maximum. The bound callbacks do nothing, so changing a bound leaves the current
 * value as it is. Text box edits are filtered to digits, and MaxLengthNum is copied to the box's
 * MaxLength.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorbeRo.Shared.WPF.Controls
{
	[System.Reflection.Obfuscation(Exclude=true)]
	public partial class NumericUpDown : UserControl
	{
		public NumericUpDown()
		{
			InitializeComponent();
		}

		public static readonly DependencyProperty UpDownNumMaximumProperty =
			DependencyProperty.Register("UpDownNumMaximum", typeof(long), typeof(NumericUpDown), 
			new UIPropertyMetadata(long.MaxValue, OnUpDownNumMaximumChanged));

		public long UpDownNumMaximum
		{
			get { return (long)GetValue(UpDownNumMaximumProperty); }
			set { SetValue(UpDownNumMaximumProperty, value); }
		}

		private static void OnUpDownNumMaximumChanged(DependencyObject obj,
			DependencyPropertyChangedEventArgs e)
		{
		}
		public static readonly DependencyProperty MaxLengthNumProperty =
		 DependencyProperty.Register("MaxLengthNum", typeof(int), typeof(NumericUpDown),
		 new UIPropertyMetadata(2, OnMaxLengthNumChanged));

		public int MaxLengthNum
		{
			get { return (int)GetValue(MaxLengthNumProperty); }
			set { SetValue(MaxLengthNumProperty, value); }
		}

		/// <summary>
		/// This callback runs only when MaxLengthNum changes away from its default of 2, so until
		/// then this code never sets the box's MaxLength.
		/// </summary>
		private static void OnMaxLengthNumChanged(DependencyObject obj,
			DependencyPropertyChangedEventArgs e)
		{
			var up = obj as NumericUpDown;
			if (e.Property.Name == "MaxLengthNum")
			{
					up.upDownPercents.MaxLength = (int)e.NewValue;
			}
		}
		public static readonly DependencyProperty UpDownNumMinimumProperty =
			DependencyProperty.Register("UpDownNumMinimum", typeof(long), typeof(NumericUpDown),
			new UIPropertyMetadata(long.MinValue, OnUpDownNumMinimumChanged));

		public long UpDownNumMinimum
		{
			get { return (long)GetValue(UpDownNumMinimumProperty); }
			set { SetValue(UpDownNumMinimumProperty, value); }
		}

		private static void OnUpDownNumMinimumChanged(DependencyObject obj,
			DependencyPropertyChangedEventArgs e)
		{
		}

		public static readonly DependencyProperty UpDownNumProperty =
			DependencyProperty.Register("UpDownNum", typeof(long), typeof(NumericUpDown),
			new UIPropertyMetadata(0L, OnUpDownNumChanged));

		public long UpDownNum
		{
			get { return (long)GetValue(UpDownNumProperty); }
			set { SetValue(UpDownNumProperty, value); }
		}

		private static void OnUpDownNumChanged(DependencyObject obj,
			DependencyPropertyChangedEventArgs e)
		{
			var up = obj as NumericUpDown;

			if (e.Property.Name == "UpDownNum")
			{
				long val = (long)e.NewValue;

				// Writing the bound back re-enters this callback with an in-range value, which
				// passes both checks; for example, with minimum 0, a new value of -3 becomes 0.
				if (val < up.UpDownNumMinimum)
					up.UpDownNum = up.UpDownNumMinimum;

				if (val > up.UpDownNumMaximum)
					up.UpDownNum = up.UpDownNumMaximum;
			}
		}

		private void upDownPercents_PreviewKeyDown(object sender, KeyEventArgs args)
		{
			// Other keys do nothing here, and the event is not marked handled, so the text box
			// still receives the arrow key.
			bool goDown = false;

			// PageDown it not used because it translates into eg +20-30 but not -10
			if (args.Key == Key.Down)
				goDown = true;

			// if this is an arrow key, move the number
			if (args.Key == Key.Down || args.Key == Key.Up)
				MoveNum(goDown);
		}

		private void upDownPercents_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			int intNum = 0;
			// Text that parses as an int, including a leading minus, is kept. A single non-numeric
			// character, such as a lone minus, clears the box, and longer text loses every
			// non-digit, so 1a2 becomes 12.
			if (int.TryParse(textBox.Text, out intNum) == false)
			{
				string parseDigit = textBox.Text;

				if (parseDigit.Length < 2)
				{
					textBox.Text = "";
				}
				else
				{
					Regex regEX = new Regex(@"\D");
					textBox.Text = regEX.Replace(parseDigit, "");
				}

				e.Handled = true;
			}
		}

		private void btnNumUp_Click(object sender, RoutedEventArgs e)
		{
			MoveNum();
			
		}

		private void btnNumDown_Click(object sender, RoutedEventArgs e)
		{
			MoveNum(true);
		}

		/// <summary>
		/// At a bound the step still happens and the change callback pulls it back; for example,
		/// with maximum 10 and value 10, the value becomes 11, then 10.
		/// </summary>
		public void MoveNum(bool IsDown = false)
		{
			if (!IsDown)
				UpDownNum += 1;

			if (IsDown)
				UpDownNum -= 1;
		}
	}
}
