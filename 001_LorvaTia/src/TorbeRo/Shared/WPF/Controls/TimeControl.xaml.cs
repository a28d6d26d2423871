/*
 * Implements a WPF time entry control whose hours, minutes and seconds are dependency properties
 * kept in step with a TimeSpan Value. Setting Value splits it into clamped components in
 * OnValueChanged. A change to any component goes through OnTimeChanged, which restores rejected
 * values, carries 60 upward and rebuilds Value; the static m_isUpdatedValue flag stops the two
 * callbacks from feeding each other. Buttons and arrow keys step the component named by
 * m_lastFocusTime or the TextBox Tag, StyleTime picks the visible fields, and the text handlers
 * strip non-numeric input and select a field's text on focus.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Threading;

namespace TorbeRo.Shared.WPF.Controls
{
	/// <summary>
	/// Логика взаимодействия для TimeControl.xaml
	/// </summary>
	[Obfuscation(Exclude=true)]
	public partial class TimeControl : UserControl
	{
		/// <summary>
		/// Upper bound for Hours, checked by ValidateHour and applied as a clamp in OnValueChanged;
		/// the default Int32.MaxValue leaves hours effectively unbounded.
		/// </summary>
		public static readonly DependencyProperty HourMaximumProperty = DependencyProperty.Register("HourMaximum"
																				 , typeof(int)
																				 , typeof(TimeControl)
																				 , new UIPropertyMetadata(Int32.MaxValue, OnHourMaximumChanged));

		/// <summary>
		/// Максимальное число часов. Число опционально. Если не указано, то может быть сколько угодно
		/// </summary>
		public int HourMaximum
		{
			get { return (int)this.GetValue(HourMaximumProperty); }
			set { this.SetValue(HourMaximumProperty, value); }
		}

		/// <summary>
		/// Empty, so changing a limit leaves the current components untouched; a new bound applies
		/// only to the next assignment or Value change.
		/// </summary>
		static void OnHourMaximumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{

		}

		/// <summary>
		/// Upper bound shared by Minutes and Seconds through ValidateTime and the clamps in
		/// OnValueChanged. It is the highest accepted value, not a count: with 60, a component may
		/// hold 60, which OnTimeChanged then carries into the next unit.
		/// </summary>
		public static readonly DependencyProperty TimeMaximumProperty = DependencyProperty.Register("TimeMaximum"
																				 , typeof(int)
																				 , typeof(TimeControl)
																				 , new UIPropertyMetadata(60, OnTimeMaximumChanged));

		/// <summary>
		/// Максимальное число минут. Значение обязательное. По умолчанию 60.
		/// </summary>
		public int TimeMaximum
		{
			get { return (int)this.GetValue(TimeMaximumProperty); }
			set { this.SetValue(TimeMaximumProperty, value); }
		}

		static void OnTimeMaximumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{

		}

		/// <summary>
		/// Lower bound for all three components, hours included, used by both validators and by
		/// every clamp in OnValueChanged and OnTimeChanged.
		/// </summary>
		public static readonly DependencyProperty TimeMinimumProperty = DependencyProperty.Register("TimeMinimum"
																				 , typeof(int)
																				 , typeof(TimeControl)
																				 , new UIPropertyMetadata(0, OnTimeMinimumChanged));

		/// <summary>
		/// Минимальное число. Значение обязательное. По умолчанию 0.
		/// </summary>
		public int TimeMinimum
		{
			get { return (int)this.GetValue(TimeMinimumProperty); }
			set { this.SetValue(TimeMinimumProperty, value); }
		}

		static void OnTimeMinimumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{

		}

		[Obfuscation(Exclude = true)]
		public enum TypeStyle
		{
			All = 0,
			OnlyHours = 1,
			OnlyMinutes = 2,
			OnlySeconds = 3,
			HoursAndMinutes=4
		}

		/// <summary>
		/// The change callback runs only when the value actually changes, so a control left at the
		/// default All keeps the layout defined in the markup.
		/// </summary>
		public static readonly DependencyProperty StyleTimeProperty = DependencyProperty.Register("StyleTime"
																		 , typeof(TypeStyle)
																		 , typeof(TimeControl)
																		 , new UIPropertyMetadata(TypeStyle.All, OnTypeStyleChanged));

		/// <summary>
		/// Стиль отображения компонента. Значение обязательное. По умолчанию All.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public TypeStyle StyleTime
		{
			get { return (TypeStyle)this.GetValue(StyleTimeProperty); }
			set { this.SetValue(StyleTimeProperty, value); }
		}


		static void OnTypeStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			TimeControl child = obj as TimeControl;
			TimeControl.TypeStyle type = (TimeControl.TypeStyle)e.NewValue;
			if (child != null)
			{
				// Everything is collapsed first, so each case only has to make its own parts
				// visible.
				child.hour.Visibility = System.Windows.Visibility.Collapsed;
				child.min.Visibility = System.Windows.Visibility.Collapsed;
				child.sec.Visibility = System.Windows.Visibility.Collapsed;
				child.sep1.Visibility = System.Windows.Visibility.Collapsed;
				child.sep2.Visibility = System.Windows.Visibility.Collapsed;

				switch (type)
				{
					// All changes only visibility; column widths are left as they currently are.
					case TimeControl.TypeStyle.All:
						child.hour.Visibility = System.Windows.Visibility.Visible;
						child.min.Visibility = System.Windows.Visibility.Visible;
						child.sec.Visibility = System.Windows.Visibility.Visible;
						child.sep1.Visibility = System.Windows.Visibility.Visible;
						child.sep2.Visibility = System.Windows.Visibility.Visible;
						break;
					case TimeControl.TypeStyle.OnlyHours:
						// The other columns get zero width and the separator columns lose their
						// MinWidth, so the hour field alone fills the row through its star width.
						child.cold_hour.Width = new GridLength(1, GridUnitType.Star);
						child.cold_min.Width = new GridLength(0);
						child.cold_sep1.Width = new GridLength(0);
						child.cold_sep2.Width = new GridLength(0);
						child.cold_sep1.MinWidth = 0;
						child.cold_sep2.MinWidth = 0;
						child.cold_sec.Width = new GridLength(0);

						child.hour.Visibility = System.Windows.Visibility.Visible;
						// Points the up and down buttons at the only visible field before any
						// field has received focus.
						child.m_lastFocusTime = TimeTypes.TypeFocus.Hours;
						break;
					case TimeControl.TypeStyle.OnlyMinutes:
						child.cold_hour.Width = new GridLength(0);
						child.cold_min.Width = new GridLength(1, GridUnitType.Star);
						child.cold_sep1.Width = new GridLength(0);
						child.cold_sep2.Width = new GridLength(0);
						child.cold_sep1.MinWidth = 0;
						child.cold_sep2.MinWidth = 0;
						child.cold_sec.Width = new GridLength(0);

						child.min.Visibility = System.Windows.Visibility.Visible;
						child.m_lastFocusTime = TimeTypes.TypeFocus.Minutes;
						break;
					case TimeControl.TypeStyle.OnlySeconds:
						child.cold_hour.Width = new GridLength(0);
						child.cold_min.Width = new GridLength(0);
						child.cold_sec.Width = new GridLength(1, GridUnitType.Star);
						child.cold_sep1.Width = new GridLength(0);
						child.cold_sep2.Width = new GridLength(0);
						child.cold_sep1.MinWidth = 0;
						child.cold_sep2.MinWidth = 0;

						child.sec.Visibility = System.Windows.Visibility.Visible;
						child.m_lastFocusTime = TimeTypes.TypeFocus.Second;

						break;
					// Seconds and the second separator are removed while hours and minutes share
					// the row in two equal star columns; cold_sep1 keeps its current width.
					case TimeControl.TypeStyle.HoursAndMinutes:
						child.cold_hour.Width = new GridLength(1, GridUnitType.Star);
						child.cold_min.Width = new GridLength(1, GridUnitType.Star);
						child.cold_sep2.Width = new GridLength(0);
						child.cold_sep2.MinWidth = 0;
						child.cold_sec.Width = new GridLength(0);

						child.hour.Visibility = System.Windows.Visibility.Visible;
						child.min.Visibility = System.Windows.Visibility.Visible;
						child.sep1.Visibility = System.Windows.Visibility.Visible;
						child.m_lastFocusTime = TimeTypes.TypeFocus.Hours;

						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Setting this copies hour, minute and second through the validating setters, so a part
		/// outside the limits is dropped and the old part kept; for example, 23:45 with HourMaximum
		/// 12 leaves the hours unchanged.
		/// </summary>
		public DateTime ValueDT
		{
			get
			{
				// DateTime requires an hour of 0–23 and a minute and second of 0–59, otherwise it
				// throws ArgumentOutOfRangeException, so hours are taken modulo 24. The date part
				// is always 1/1/0001.
				return new DateTime(1, 1, 1, this.Hours % 24, this.Minutes, this.Seconds);
			}
			set
			{
				DateTime dt = value;
				this.Hours = dt.Hour;
				this.Minutes = dt.Minute;
				this.Seconds = dt.Second;
				// Each component that changed has already pushed a new Value through OnTimeChanged
				// before this event is raised.
				this.OnPropertyChanged("ValueDT");
			}
		}

		/// <summary>
		/// The default DateTime.Now.TimeOfDay is evaluated once, when the static field is
		/// initialized, so all instances share that one moment. The callback does not run for a
		/// default, so the components start at zero and the Loaded handler replaces Value with
		/// them.
		/// </summary>
		public static readonly DependencyProperty ValueProperty = 
								   DependencyProperty.Register("Value"
																, typeof(TimeSpan)
																, typeof(TimeControl)
																, new UIPropertyMetadata(DateTime.Now.TimeOfDay, OnValueChanged));
		/// <summary>
		/// Static, so one flag is shared by every TimeControl instance. While true, OnTimeChanged
		/// skips rebuilding Value, which keeps OnValueChanged's own component updates from writing
		/// back into Value.
		/// </summary>
		public static bool m_isUpdatedValue = false;
		public TimeSpan Value
		{
			get { return (TimeSpan)this.GetValue(ValueProperty); }
			set 
			{ 
				// Bindings and styles call SetValue directly and bypass this wrapper, so the catch
				// only covers assignments made in code.
				try
				{
					this.SetValue(ValueProperty, value);
				}
				catch(Exception ex) { Console.WriteLine(ex); }
			}
		}

		static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			TimeControl child = obj as TimeControl;
			if (child != null)
			{
				int days = ((TimeSpan)e.NewValue).Days;

				// Whole days are folded into hours so spans over a day survive: 1.02:30:00 gives
				// hh = 26. HourMaximum is applied before TimeMinimum, so TimeMinimum wins if they
				// conflict, and the negative parts of a negative span are raised to TimeMinimum.
				int hh = ((TimeSpan)e.NewValue).Hours + days * 24;

				if (hh > child.HourMaximum)
				{
					hh = child.HourMaximum;
				}
				
				if (hh < child.TimeMinimum)
				{
					hh = child.TimeMinimum;
				}

				var mm = ((TimeSpan)e.NewValue).Minutes;
				if (mm > child.TimeMaximum)
				{
					mm = child.TimeMaximum;
				}
				if (mm < child.TimeMinimum)
				{
					mm = child.TimeMinimum;
				}

				var ss = ((TimeSpan)e.NewValue).Seconds;
				if (ss > child.TimeMaximum)
				{
					ss = child.TimeMaximum;
				}
				if (ss < child.TimeMinimum)
				{
					ss = child.TimeMinimum;
				}
				// Each component is assigned only when it differs, so an unchanged part fires no
				// callback.
				m_isUpdatedValue = true;
				if (child.Hours != hh)
				{
					child.Hours = hh;
				}
				if (child.Minutes != mm)
				{
					child.Minutes = mm;
				}
				if (child.Seconds != ss)
				{
					child.Seconds = ss;
				}
				m_isUpdatedValue = false;
			}
		}

		/// <summary>
		/// Проверяет является ли передаваемое значение допустимым
		/// </summary>
		/// <param name="value">Проверяемое значение</param>
		/// <returns>Результат проверки</returns>

		private bool ValidateTime(int value)
		{
			// Inclusive at both ends: with the defaults 0 and 60, the accepted values are 0
			// through 60.
			if (value < TimeMinimum)
			{
				return false;
			}

			if (value > TimeMaximum)
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Same inclusive check for hours, with HourMaximum as the top and TimeMinimum as the
		/// bottom.
		/// </summary>
		bool ValidateHour(int value)
		{
			if (value < TimeMinimum)	
			{
				return false;
			}

			if (value > HourMaximum)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Возобвляет или устанавливает значение часов
		/// </summary>
		public int Hours
		{
			get { return (int)this.GetValue(HoursProperty); }
			set 
			{
				// A rejected value is not stored; writing back the current value changes nothing,
				// so no callback fires. For example, Hours = -1 with TimeMinimum 0 leaves Hours as
				// before. Minutes and Seconds do the same with ValidateTime.
				if (!ValidateHour(value))
				{
					int oldValue = (int)this.GetValue(HoursProperty);
					this.SetValue(HoursProperty, oldValue);
					return;
				}
				this.SetValue(HoursProperty, value); 
			}
		}


		/// <summary>
		/// Возобвляет или устанавливает значение минут
		/// </summary>
		public int Minutes
		{
			get { return (int)this.GetValue(MinutesProperty); }
			set 
			{
				if (!ValidateTime(value))
				{
					int oldValue = (int)this.GetValue(MinutesProperty);
					this.SetValue(MinutesProperty, oldValue);
					return;
				}
				this.SetValue(MinutesProperty, value); 
			}
		}

		/// <summary>
		/// Возобвляет или устанавливает значение секунд
		/// </summary>
		public int Seconds
		{
			get { return (int)this.GetValue(SecondsProperty); }
			set 
			{ 
				if (!ValidateTime(value))
				{
					int oldValue = (int)this.GetValue(SecondsProperty);
					this.SetValue(SecondsProperty, oldValue);
					return;
				}
				this.SetValue(SecondsProperty, value); 
			}
		}

		/// <summary>
		/// Hours, Minutes and Seconds share OnTimeChanged, which tells them apart by property name.
		/// </summary>
		public static readonly DependencyProperty HoursProperty =
							   DependencyProperty.Register("Hours"
									 , typeof(int)
									 , typeof(TimeControl)
									 , new UIPropertyMetadata(0, OnTimeChanged));

		public static readonly DependencyProperty MinutesProperty =
						   DependencyProperty.Register("Minutes"
								 , typeof(int)
								 , typeof(TimeControl)
								 , new UIPropertyMetadata(0, OnTimeChanged));

		public static readonly DependencyProperty SecondsProperty =
						   DependencyProperty.Register("Seconds"
								 , typeof(int)
								 , typeof(TimeControl)
								 , new UIPropertyMetadata(0, OnTimeChanged));


		/// <summary>
		/// Validation is repeated here because SetValue calls from bindings reach this callback
		/// without passing the wrappers' checks.
		/// </summary>
		static void OnTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			TimeControl child = obj as TimeControl;
			if (e.Property.Name == "Hours")
			{
				if (child != null && !child.ValidateHour(child.Hours))
				{
					// A rejected entry keeps the old value, raised to TimeMinimum only if it lies
					// below it. For example, typing 99 into minutes at 30 with TimeMaximum 60
					// leaves 30. Each assignment here re-enters this callback.
					child.Hours = (int)e.OldValue;
					if (child.Hours < child.TimeMinimum)
					{
						child.Hours = child.TimeMinimum;
					}
				}
			}

			if (e.Property.Name == "Minutes")
			{				
				if (child != null && !child.ValidateTime(child.Minutes))
				{
					child.Minutes = (int)e.OldValue;
					if (child.Minutes < child.TimeMinimum)
					{
						child.Minutes = child.TimeMinimum;
					}
				}

				// With the default TimeMaximum of 60, only 60 reaches this point, and it becomes
				// Minutes 0 with one hour added. It carries only when the hours stay within
				// HourMaximum; otherwise the minutes stay at 60.
				if (child != null && child.Minutes >= 60 && child.ValidateHour(child.Hours + child.Minutes / 60))
				{
					var hh = child.Minutes / 60;
					child.Minutes -= hh * 60;
					child.Hours += hh;
				}
			}

			if (e.Property.Name == "Seconds")
			{
				if (child != null && !child.ValidateTime(child.Seconds))
				{
					child.Seconds = (int)e.OldValue;
					if (child.Seconds < child.TimeMinimum)
					{
						child.Seconds = child.TimeMinimum;
					}
				}
				// Exactly 60 rolls over to 0 and adds a minute; that Minutes assignment runs the
				// minute branch in a nested call, so 1:59:60 ends as 2:00:00. Values above 60,
				// allowed by a larger TimeMaximum, stay as they are.
				if (child != null && child.Seconds == 60)
				{
					child.Seconds = 0;
					child.Minutes += 1;
				}
			}

			// Runs after every change, nested ones included, and sets Value only when the combined
			// time differs. The TimeSpan constructor accepts hours above 23 and turns them into
			// days: 26 hours gives 1.02:00:00, which OnValueChanged turns back into 26.
			if (child != null && !m_isUpdatedValue)
			{
				var newTimeSpan = new TimeSpan(child.Hours, child.Minutes, child.Seconds);
				if (child.Value != newTimeSpan)
				{
					child.Value = newTimeSpan;
				}
			}
		}

		/// <summary>
		/// Steps one component by one through its validating setter, so a step past a limit is
		/// rejected: Minutes at 0 going down stays 0 with TimeMinimum 0, while Minutes at 59 going
		/// up becomes 60 and is carried into the hours. Any other focus value does nothing.
		/// </summary>
		private void MoveTime(TimeTypes.TypeFocus NameTime = TimeTypes.TypeFocus.Hours, bool IsDown=false)
		{
			switch(NameTime)
			{
				case TimeTypes.TypeFocus.Second:
					if(!IsDown)
						Seconds += 1;
					if (IsDown)
						Seconds -= 1;
					break;
                case TimeTypes.TypeFocus.Minutes:
					if(!IsDown)
						Minutes += 1;
					if (IsDown)
						Minutes -= 1;
                    break;
				case TimeTypes.TypeFocus.Hours:
					if (!IsDown)
						Hours += 1;
					if (IsDown)
						Hours -= 1;
					break;
				default:
					break;	
			}
		}
		
		public TimeControl()
		{
			this.InitializeComponent();
			this.Loaded += ControlLoadded;
		}	

		private void ControlLoadded(object sender, RoutedEventArgs args)
		{
			// If Value was never assigned, it still holds the shared default time while the
			// components are zero, and this makes it 00:00:00. A Value clamped by OnValueChanged,
			// such as 1.02:00:00 with HourMaximum 12, is likewise replaced by the clamped
			// 12:00:00.
			if (this.Value != new TimeSpan(0, this.Hours, this.Minutes, this.Seconds))
			{
				this.Value = new TimeSpan(0, this.Hours, this.Minutes, this.Seconds);
			}
		}

		//for binding
		public event PropertyChangedEventHandler PropertyChanged;

		
		/// <summary>
		/// The handler is copied to a local first so the null check and the call see the same
		/// delegate; the ValueDT setter calls this.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Component stepped by the up and down buttons; it starts at Second and is changed by
		/// StyleTime and by each field's GotFocus handler.
		/// </summary>
		TimeTypes.TypeFocus m_lastFocusTime = TimeTypes.TypeFocus.Second;

		void btnUp_Click(object sender, RoutedEventArgs e)
		{
            MoveTime(m_lastFocusTime,false);
		}

		void btnDown_Click(object sender, RoutedEventArgs e)
		{
			MoveTime(m_lastFocusTime, true);
		}

		void hour_GotFocus(object sender, RoutedEventArgs e)
		{
			// The Tag must hold a TimeTypes.TypeFocus, or this cast throws. The scheduler is
			// captured here on the UI thread so the continuation may touch the TextBox; the
			// background task only waits 200 ms, which puts SelectAll after the focus event has
			// finished.
			m_lastFocusTime = (TimeTypes.TypeFocus)((TextBox)sender).Tag;

			var _uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			var t = Task.Factory.StartNew(() =>
			{
				Thread.Sleep(200);
			}
			, CancellationToken.None
			, TaskCreationOptions.None
			, TaskScheduler.Default);
			t.ContinueWith((a) => { var tx = sender as TextBox; tx.SelectAll(); }, CancellationToken.None, TaskContinuationOptions.None, _uiScheduler);
		}

		void min_GotFocus(object sender, RoutedEventArgs e)
		{
			m_lastFocusTime = (TimeTypes.TypeFocus)((TextBox)sender).Tag;
			var _uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			var t = Task.Factory.StartNew(() =>
			{
				Thread.Sleep(200);
			}
			, CancellationToken.None
			, TaskCreationOptions.None
			, TaskScheduler.Default);
			t.ContinueWith((a) => { var tx = sender as TextBox; tx.SelectAll(); }, CancellationToken.None, TaskContinuationOptions.None, _uiScheduler);
		}

		void sec_GotFocus(object sender, RoutedEventArgs e)
		{
			m_lastFocusTime = (TimeTypes.TypeFocus)((TextBox)sender).Tag;
			var _uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
			var t = Task.Factory.StartNew(() =>
			{
				Thread.Sleep(200);
			}
			, CancellationToken.None
			, TaskCreationOptions.None
			, TaskScheduler.Default);
			t.ContinueWith((a) => { var tx = sender as TextBox; tx.SelectAll(); }, CancellationToken.None, TaskContinuationOptions.None, _uiScheduler);
		}
		/// <summary>
		/// Only Up and Down are acted on, and the event is not marked handled, so the key still
		/// reaches the TextBox. Unlike the GotFocus handlers, a Tag that is not a
		/// TimeTypes.TypeFocus is ignored.
		/// </summary>
		void tb_PreviewKeyDown(object sender, KeyEventArgs args)
		{	
			bool isUpDown = false;	//true - Down; false - UP
			if (args.Key == Key.Down)
			{
				isUpDown = true;
			}
			if (args.Key == Key.Down || args.Key == Key.Up)
			{
				if (((TextBox)sender).Tag is TimeTypes.TypeFocus)
				{
					TimeTypes.TypeFocus timeFocus = (TimeTypes.TypeFocus)((TextBox)sender).Tag;
					
					MoveTime(timeFocus, isUpDown);
				}

			}
		}

		/// <summary>
		/// Text that parses as an integer is kept as is, including a sign or surrounding spaces
		/// that Int32.TryParse accepts, such as "-3".
		/// </summary>
		void time_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox tx = sender as TextBox;
			int tminimum = 0;
			if (!Int32.TryParse(tx.Text, out tminimum))
			{
				string time = tx.Text;
				// A single bad character is cleared, so "a" becomes empty. Longer text loses every
				// non-digit, so "1a2" becomes "12", and the assignment raises this handler again,
				// which then finds a number. A digit string too large for Int32 fails to parse but
				// has nothing to strip, so it stays unchanged.
				if (time.Length < 2)
				{
					tx.Text = "";
				}
				else
				{
					var regex = new Regex(@"\D");
					tx.Text = regex.Replace(time, "");
				}
				e.Handled = true;

			}
		}		
	}
}
