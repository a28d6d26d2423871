/*
 * Implements a WPF password input that pairs a masked PasswordBox with a plain TextBox and swaps
 * between them when the eye image is clicked. Typing in either box updates the PasswordInput
 * dependency property through a change handler. Its change callback writes the value into
 * whichever box differs, and a static flag stops that write from echoing back into the callback.
 * Many dependency properties forward appearance settings to the inner border and boxes, then
 * reapply fixed borderless, transparent defaults on the boxes. Plain CLR properties that raise
 * PropertyChanged expose visibility, height, the eye image and the enabled look for data binding.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorbeRo.Shared.WPF.Controls
{
    [Obfuscation(Exclude = true)]
    public partial class PasswordEye : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged. The accessors below swap it only through
        /// Interlocked, and OnPropertyChanged copies it before invoking.
        /// </summary>
        private PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// Custom accessors that subscribe and unsubscribe without a lock, using a compare-and-swap
        /// retry loop.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler function = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = function;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value);
                    // CompareExchange stores the combined delegate only if the field still holds
                    // the snapshot taken at the top of the loop. Otherwise it returns the newer
                    // value, and the loop retries with it, so a concurrent subscription is not
                    // lost.
                    function = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler);
                }
                while ((object)function != propertyChangedEventHandler);
            }
            remove
            {
                PropertyChangedEventHandler function = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = function;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value);
                    // Same retry scheme for removal. Delegate.Remove returns the list unchanged
                    // when the handler is not in it, so removing an unknown handler just stores
                    // the same delegate.
                    function = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChangedEventHandler);
                }
                while ((object)function != propertyChangedEventHandler);
            }
        }

        /// <summary>
        /// Raises PropertyChanged for one name. Every plain CLR property below calls it after
        /// storing its field.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // Reading the field once into a local means a concurrent unsubscribe between the null
            // check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChangedHandler;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Fields are assigned directly instead of through their setters, so no notification fires
        /// and no eye image lookup runs before InitializeComponent creates the named elements.
        /// Fields left unset (PasswordVisibility, EyeVisibilityBinding, WaterMarkVisibility) hold
        /// Visibility.Visible, the enum's zero value. The control therefore starts masked, with the
        /// eye and watermark shown and the stars hidden.
        /// </summary>
        public PasswordEye()
        {
            this.m_IsEnabledControl = true;
            this.m_HeightControlBinding = double.NaN;
            this.m_PaddingPassBinding = new Thickness(5.0);
            this.m_ImageEyeBrushBinding = Brushes.Black;
            this.m_TextboxVisibility = Visibility.Collapsed;
            this.m_PassStarVisibility = Visibility.Collapsed;
            this.InitializeComponent();
            // Init wires events on pswInput and tbxInput, so it has to run after
            // InitializeComponent has created them.
            this.Init();
            // LayoutUpdated fires after every layout pass, so this handler runs often.
            this.LayoutUpdated += (s, e) =>
            {
                // A pending IsFocus request is cycled false, true, false. Only the false-to-true
                // step runs IsFocusChanged, which focuses the visible box. Ending on false means
                // the request is served once instead of on every later layout pass.
                if (this.IsFocus)
                {
                    this.IsFocus = false;
                    this.IsFocus = true;
                    this.IsFocus = false;
                }
            };
        }

        //Init
        private void Init()
        {
            this.pswInput.MinHeight = 22;
            // Both boxes feed the same PasswordInput property, so edits in either one reach the
            // other through PasswordInputChanged.
            this.pswInput.PasswordChanged += new RoutedEventHandler(this.PasswordChangedHandler);
            this.tbxInput.TextChanged += new TextChangedEventHandler(this.TextChangedHandler);
        }

        #region I.DependencyProperty.
        /// <summary>
        /// Default false. Setting it true focuses the box that matches the eye state. Setting it
        /// false does nothing, because the callback acts only on true.
        /// </summary>
        public static readonly DependencyProperty IsFocusProperty = DependencyProperty.Register("IsFocus", typeof(bool), typeof(PasswordEye), new PropertyMetadata(false, PasswordEye.IsFocusChanged));
        public bool IsFocus
        {
            get
            {
                return (bool)base.GetValue(PasswordEye.IsFocusProperty);
            }
            set
            {
                base.SetValue(PasswordEye.IsFocusProperty, value);
            }
        }
        private static void IsFocusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            bool isFocus = (bool)e.NewValue;
            if (isFocus)
            {
                PasswordEye.SetFocus(passwordEye);
            }
        }
        /// <summary>
        /// Focuses the TextBox when the eye is open and the PasswordBox otherwise. This matches
        /// which box IsEyeOpenChanged leaves visible.
        /// </summary>
        public static void SetFocus(PasswordEye control)
        {
            if (control.IsEyeOpen)
            {
                control.tbxInput.Focus();
                return;
            }
            control.pswInput.Focus();
        }

        //Enable - Disable
        public static readonly DependencyProperty IsEnabledPassProperty = DependencyProperty.Register("IsEnabledPass", typeof(bool), typeof(PasswordEye), new PropertyMetadata(false, PasswordEye.IsEnabledPassChanged));
        /// <summary>
        /// Bindings and styles call SetValue directly, bypassing this setter, so
        /// IsEnabledPassChanged is the path that always runs. The default is false, but a callback
        /// does not run for a default value, so the control stays fully opaque until a value is
        /// actually set.
        /// </summary>
        public bool IsEnabledPass
        {
            get
            {
                return (bool)base.GetValue(PasswordEye.IsEnabledPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.IsEnabledPassProperty, value);
                this.SettingEnabledStyle();
            }
        }

        /// <summary>
        /// Routes the new value through IsEnabledControl, which stores it, notifies and updates
        /// opacity.
        /// </summary>
        private static void IsEnabledPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            passwordEye.IsEnabledControl = (bool)e.NewValue;
        }
        /// <summary>
        /// Starts true from the constructor. Both IsEnabledPass and the UserControl's own IsEnabled
        /// overwrite it, and whichever changes last wins.
        /// </summary>
        private bool m_IsEnabledControl;
        public bool IsEnabledControl
        {
            get
            {
                return this.m_IsEnabledControl;
            }
            set
            {
                this.m_IsEnabledControl = value;
                OnPropertyChanged("IsEnabledControl");
                //Goi ham thay doi trang thai.
                this.SettingEnabledStyle();
            }
        }
        /// <summary>
        /// Only changes Opacity on the border, both boxes and the eye image: 1.0 when enabled, 0.5
        /// when not. No input is blocked here.
        /// </summary>
        private void SettingEnabledStyle()
        {
            if (this.m_IsEnabledControl)
            {
                borderInput.Opacity = 1.0;
                pswInput.Opacity = 1.0;
                tbxInput.Opacity = 1.0;
                imgEye.Opacity = 1.0;
            }
            else
            {
                borderInput.Opacity = 0.5;
                pswInput.Opacity = 0.5;
                tbxInput.Opacity = 0.5;
                imgEye.Opacity = 0.5;
            }
        }

        //PasswordChangedEventHandler
        private void PasswordChangedHandler(object sender, RoutedEventArgs args)
        {
            PasswordBox pb = sender as PasswordBox;
            // Writing PasswordInput starts its change callback, which copies the text into
            // tbxInput. If the value equals the current one, the dependency property raises no
            // callback.
            this.PasswordInput = pb.Password;
        }

        //TextChangedEventHandler
        private void TextChangedHandler(object sender, RoutedEventArgs args)
        {
            TextBox pb = sender as TextBox;
            this.PasswordInput = pb.Text;
        }

        /// <summary>
        /// Cache for the current eye image. It is filled lazily by the getter and replaced by
        /// IsEyeOpenChanged and the ImageEyeBrushBinding setter.
        /// </summary>
        private DrawingImage m_EyeDraw;
        public DrawingImage EyeDraw
        {
            get
            {
                // On first read it loads the closed-eye drawing resource and tints it with
                // ImageEyeBrush. The cast assumes the drawing is a single GeometryDrawing, and
                // FindResource throws if the key is not found. Assigning through the setter raises
                // the EyeDraw notification.
                if (this.m_EyeDraw == null)
                {
                    DrawingImage EyeDraw = this.FindResource("EyeCloseDraw") as DrawingImage;
                    ((GeometryDrawing)EyeDraw.Drawing).Brush = this.ImageEyeBrush;
                    this.EyeDraw = EyeDraw;
                }
                return this.m_EyeDraw;
            }
            set
            {
                // Callers sometimes reassign the same instance after changing its brush, only to
                // raise this notification.
                this.m_EyeDraw = value;
                OnPropertyChanged("EyeDraw");
            }
        }

        #region EyeVisibilityBinding
        /// <summary>
        /// Default true. Its callback maps the value to EyeVisibilityBinding. Without a change the
        /// callback never runs, and EyeVisibilityBinding keeps its zero default of Visible.
        /// </summary>
        public static readonly DependencyProperty IsEyeEnabledProperty = DependencyProperty.Register("IsEyeEnabled", typeof(bool), typeof(PasswordEye), new PropertyMetadata(true, PasswordEye.IsEyeEnabledChanged));

        public bool IsEyeEnabled
        {
            get
            {
                return (bool)base.GetValue(PasswordEye.IsEyeEnabledProperty);
            }
            set
            {
                base.SetValue(PasswordEye.IsEyeEnabledProperty, value);
            }
        }
        private static void IsEyeEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            bool isEyeOpen = (bool)e.NewValue;
            // The bool maps to Visible when true and Collapsed when false, which hides or shows
            // the eye image.
            passwordEye.EyeVisibilityBinding = isEyeOpen ? Visibility.Visible : Visibility.Collapsed;
        }
        private Visibility m_eyeVisibilityBinding;
        public Visibility EyeVisibilityBinding
        {
            get
            {
                return this.m_eyeVisibilityBinding;
            }
            set
            {
                this.m_eyeVisibilityBinding = value;
                OnPropertyChanged("EyeVisibilityBinding");
            }
        }
        #endregion

        #region HeightControlBinding
        /// <summary>
        /// Starts at NaN from the constructor, which WPF treats as automatic height. HeightPass
        /// changes feed it.
        /// </summary>
        private double m_HeightControlBinding;
        public double HeightControlBinding
        {
            get { return this.m_HeightControlBinding; }
            set
            {
                this.m_HeightControlBinding = value;
                OnPropertyChanged("HeightControlBinding");
            }
        }
        /// <summary>
        /// Default NaN matches HeightControlBinding's initial value, so no update is needed until a
        /// real height is set.
        /// </summary>
        public static readonly DependencyProperty HeightPassProperty = DependencyProperty.Register("HeightPass", typeof(double), typeof(PasswordEye), new PropertyMetadata(double.NaN, PasswordEye.HeightPassChanged));
        public double HeightPass
        {
            get
            {
                return (double)base.GetValue(PasswordEye.HeightPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.HeightPassProperty, value);
            }
        }

        private static void HeightPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            double value = (double)e.NewValue;
            passwordEye.HeightControlBinding = value;
        }
        #endregion

        #region StylePassword
        public static readonly DependencyProperty StylePasswordProperty =
            DependencyProperty.Register("StylePassword", typeof(Style), typeof(PasswordEye), new PropertyMetadata(null, PasswordEye.StylePasswordChanged));
        public Style StylePassword
        {
            get
            {
                return (Style)base.GetValue(PasswordEye.StylePasswordProperty);
            }
            set
            {
                base.SetValue(PasswordEye.StylePasswordProperty, value);
            }
        }
        /// <summary>
        /// Assigns the style straight to the PasswordBox. Local values set by SetDefaultParams
        /// outrank style setters, so once any appearance property has run, a style's
        /// BorderThickness, Background or alignment on this box stop applying.
        /// </summary>
        private static void StylePasswordChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Style style = (Style)e.NewValue;
            passwordEye.pswInput.Style = style;
        }
        #endregion

        #region StyleTextBox
        public static readonly DependencyProperty StyleTextBoxProperty =
            DependencyProperty.Register("StyleTextBox", typeof(Style), typeof(PasswordEye), new PropertyMetadata(null, PasswordEye.StyleTextBoxChanged));
        public Style StyleTextBox
        {
            get
            {
                return (Style)base.GetValue(PasswordEye.StyleTextBoxProperty);
            }
            set
            {
                base.SetValue(PasswordEye.StyleTextBoxProperty, value);
            }
        }
        /// <summary>
        /// Same as StylePassword, but for the plain TextBox. The same local-value override from
        /// SetDefaultParams applies.
        /// </summary>
        private static void StyleTextBoxChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Style style = (Style)e.NewValue;
            passwordEye.tbxInput.Style = style;
        }
        #endregion

        #region StyleBorder
        public static readonly DependencyProperty StyleBorderProperty =
            DependencyProperty.Register("StyleBorder", typeof(Style), typeof(PasswordEye), new PropertyMetadata(null, PasswordEye.StyleBorderChanged));
        public Style StyleBorder
        {
            get
            {
                return (Style)base.GetValue(PasswordEye.StyleBorderProperty);
            }
            set
            {
                base.SetValue(PasswordEye.StyleBorderProperty, value);
            }
        }
        /// <summary>
        /// Assigns the style to the outer border. The border properties set by the appearance
        /// properties are local values and override this style's setters for them.
        /// </summary>
        private static void StyleBorderChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Style style = (Style)e.NewValue;
            passwordEye.borderInput.Style = style;
        }
        #endregion


        #region SetTypeStyle
        [Obfuscation(Exclude = true)]
        public enum TypeStyle
        {
            Default,
            MyStyle
        }
        /// <summary>
        /// The default is MyStyle, and the callback runs only on a change. The Default look is
        /// therefore applied only when SetTypeStyle is set to Default.
        /// </summary>
        public static readonly DependencyProperty SetTypeStyleProperty = DependencyProperty.Register("SetTypeStyle", typeof(TypeStyle), typeof(PasswordEye),
            new PropertyMetadata(TypeStyle.MyStyle, PasswordEye.SetTypeStyleChanged));

        public TypeStyle SetTypeStyle
        {
            get
            {
                return (TypeStyle)base.GetValue(PasswordEye.SetTypeStyleProperty);
            }
            set
            {
                base.SetValue(PasswordEye.SetTypeStyleProperty, value);
            }
        }

        private static void SetTypeStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            PasswordEye.TypeStyle typeStyle = (PasswordEye.TypeStyle)e.NewValue;
            // Only Default runs code. Switching back to MyStyle runs nothing, so the margin,
            // border and background values set here remain.
            if (typeStyle == TypeStyle.Default)
            {
                passwordEye.borderInput.Margin = new Thickness(2.0);
                passwordEye.borderInput.BorderThickness = new Thickness(1.0);
                passwordEye.borderInput.CornerRadius = new CornerRadius(3.0);
                passwordEye.borderInput.BorderBrush = Brushes.DarkGray;
                passwordEye.borderInput.Background = Brushes.White;
                passwordEye.pswInput.BorderThickness = new Thickness(0.0);
                passwordEye.pswInput.Background = Brushes.Transparent;
                passwordEye.pswInput.VerticalAlignment = VerticalAlignment.Center;
                passwordEye.pswInput.VerticalContentAlignment = VerticalAlignment.Center;
                passwordEye.tbxInput.BorderThickness = new Thickness(0.0);
                passwordEye.tbxInput.Background = Brushes.Transparent;
                passwordEye.tbxInput.VerticalAlignment = VerticalAlignment.Center;
                passwordEye.tbxInput.VerticalContentAlignment = VerticalAlignment.Center;
            }
        }
        #endregion

        /// <summary>
        /// Default false means the control starts with the masked PasswordBox shown, matching the
        /// initial visibility fields.
        /// </summary>
        public static readonly DependencyProperty IsEyeOpenProperty = DependencyProperty.Register("IsEyeOpen", typeof(bool), typeof(PasswordEye),
            new PropertyMetadata(false, PasswordEye.IsEyeOpenChanged));

        //Eye Open - Close
        public bool IsEyeOpen
        {
            get { return (bool)base.GetValue(PasswordEye.IsEyeOpenProperty); }
            set { base.SetValue(PasswordEye.IsEyeOpenProperty, value); }
        }
        private static void IsEyeOpenChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            bool isEyeOpen = (bool)e.NewValue;
            // Closing the eye swaps in the closed drawing tinted with ImageEyeBrush, shows the
            // PasswordBox and hides the TextBox.
            if (!isEyeOpen)
            {
                DrawingImage EyeDraw = passwordEye.FindResource("EyeCloseDraw") as DrawingImage;
                ((GeometryDrawing)EyeDraw.Drawing).Brush = passwordEye.ImageEyeBrush;
                passwordEye.EyeDraw = EyeDraw;
                passwordEye.PasswordVisibility = Visibility.Visible;
                passwordEye.TextboxVisibility = Visibility.Collapsed;

                // The text typed while visible is copied back into the PasswordBox. Comparing
                // first skips the write when the boxes already agree.
                if (passwordEye.pswInput.Password != passwordEye.tbxInput.Text)
                {
                    passwordEye.pswInput.Password = passwordEye.tbxInput.Text;
                }
                // Focus moves to the box that has just become visible.
                passwordEye.pswInput.Focus();
            }
            else
            {
                // Opening the eye loads the open drawing with the same tint.
                DrawingImage EyeDraw = passwordEye.FindResource("EyeDraw") as DrawingImage;
                ((GeometryDrawing)EyeDraw.Drawing).Brush = passwordEye.ImageEyeBrush;
                passwordEye.EyeDraw = EyeDraw;
                // The TextBox is shown and sized before the PasswordBox is collapsed.
                passwordEye.TextboxVisibility = Visibility.Visible;
                // An automatic width lets the plain TextBox fill the same column as the masked box,
                // so toggling does not shift the layout and later resizes are followed.
                passwordEye.tbxInput.Width = double.NaN;
                // Copies the PasswordBox font size, so the revealed text matches the size of the
                // masked text.
                passwordEye.tbxInput.FontSize = passwordEye.pswInput.FontSize;
                passwordEye.PasswordVisibility = Visibility.Collapsed;

                // The password is copied into the TextBox only when the two differ.
                if (passwordEye.tbxInput.Text != passwordEye.pswInput.Password)
                {
                    passwordEye.tbxInput.Text = passwordEye.pswInput.Password;
                }
                passwordEye.tbxInput.Focus();
                // Places the caret after the last character so that further typing appends.
                passwordEye.tbxInput.CaretIndex = passwordEye.tbxInput.Text.Length;
            }
        }
        #endregion

        #region PasswordInput
        /// <summary>
        /// Single source of truth for the entered text, default empty. It is written by both box
        /// handlers and by outside callers or bindings.
        /// </summary>
        public static readonly DependencyProperty PasswordInputProperty = DependencyProperty.Register("PasswordInput", typeof(string), typeof(PasswordEye),
            new PropertyMetadata("", PasswordEye.PasswordInputChanged));
        public string PasswordInput
        {
            get { return (string)base.GetValue(PasswordEye.PasswordInputProperty); }
            set { base.SetValue(PasswordEye.PasswordInputProperty, value); }
        }
        private static void PasswordInputChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // While the static flag is set, any re-entrant callback returns at once. This stops
            // the box writes below from echoing back into another round of box updates.
            if (m_ignorePasswordInputChanged)
            {
                return;
            }
            PasswordEye passwordEye = obj as PasswordEye;
            string pass = (string)e.NewValue;
            // A null value is treated as empty, so Length and the box writes below never see null.
            if (string.IsNullOrEmpty(pass))
                pass = "";
            int count = pass.Length;
            // Tag gets one bullet per character. For example, "abc" gives "●●●" and an empty value
            // gives an empty string.
            passwordEye.pswInput.Tag = new string('●', count);
            // The PasswordBox's own text is painted transparent. This also overwrites any
            // ForegroundPass value on that box each time the password changes.
            passwordEye.pswInput.Foreground = new SolidColorBrush(Colors.Transparent);
            // The flag is raised before writing, because each write fires the box change handlers.
            // These in turn set PasswordInput and can re-enter this callback.
            PasswordEye.m_ignorePasswordInputChanged = true;

            // Each box is written only if it differs, so the box the user is typing in keeps its
            // caret.
            if (passwordEye.pswInput.Password != pass)
            {
                passwordEye.pswInput.Password = pass;
            }
            if (passwordEye.tbxInput.Text != pass)
            {
                passwordEye.tbxInput.Text = pass;
            }

            // The flag is cleared before the watermark update, which does not touch PasswordInput.
            PasswordEye.m_ignorePasswordInputChanged = false;
            // For example, an empty value shows the watermark and hides the stars, while "abc"
            // hides the watermark and shows the stars through the WaterMarkVisibility setter.
            if (pass.Length == 0)
                passwordEye.WaterMarkVisibility = Visibility.Visible;
            else
                passwordEye.WaterMarkVisibility = Visibility.Collapsed;
        }
        #endregion

        #region PasswordMaxLength
        /// <summary>
        /// Takes a string and parses it. The default empty string sets no limit.
        /// </summary>
        public static readonly DependencyProperty PasswordMaxLengthProperty = DependencyProperty.Register("PasswordMaxLength", typeof(string), typeof(PasswordEye), new PropertyMetadata("", PasswordEye.PasswordMaxLengthChanged));
        public string PasswordMaxLength
        {
            get
            {
                return (string)base.GetValue(PasswordEye.PasswordMaxLengthProperty);
            }
            set
            {
                base.SetValue(PasswordEye.PasswordMaxLengthProperty, value);
            }
        }
        private static void PasswordMaxLengthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            if (passwordEye != null)
            {
                string maxLenth = e.NewValue.ToString();
                int val;
                // For example, "16" sets MaxLength 16 on both boxes, and "0" sets 0, which the
                // boxes treat as no limit. Text that does not parse, such as "" or "abc", is
                // ignored, and the previous limit stays.
                if (int.TryParse(maxLenth, out val))
                {
                    passwordEye.tbxInput.MaxLength = val;
                    passwordEye.pswInput.MaxLength = val;
                }
            }
        }
        #endregion

        /// <summary>
        /// No callback is registered. The value is only stored for binding, and PasswordText also
        /// writes it.
        /// </summary>
        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register("WatermarkText", typeof(string), typeof(PasswordEye),
            new PropertyMetadata("Password"));
        public string WatermarkText
        {
            get { return (string)base.GetValue(PasswordEye.WatermarkTextProperty); }
            set { base.SetValue(PasswordEye.WatermarkTextProperty, value); }
        }

        /// <summary>
        /// Reapplied after every appearance change, so the inner boxes stay borderless, transparent
        /// and vertically centred. The outer border then supplies the visible frame and background.
        /// </summary>
        private static void SetDefaultParams(PasswordEye control)
        {
            control.pswInput.VerticalAlignment = VerticalAlignment.Center;
            control.pswInput.VerticalContentAlignment = VerticalAlignment.Center;
            control.pswInput.BorderThickness = new Thickness(0.0);
            control.pswInput.Background = Brushes.Transparent;

            control.tbxInput.VerticalAlignment = VerticalAlignment.Center;
            control.tbxInput.VerticalContentAlignment = VerticalAlignment.Center;
            control.tbxInput.BorderThickness = new Thickness(0.0);
            control.tbxInput.Background = Brushes.Transparent;
        }
        #region BackgroundPass
        /// <summary>
        /// The brush goes to the outer border. The boxes are kept transparent so that this
        /// background shows behind the text.
        /// </summary>
        public static readonly DependencyProperty BackgroundPassProperty = DependencyProperty.Register("BackgroundPass", typeof(Brush), typeof(PasswordEye),
            new PropertyMetadata(Brushes.White, PasswordEye.BackgroundPassChanged));
        public Brush BackgroundPass
        {
            get
            {
                return (Brush)base.GetValue(PasswordEye.BackgroundPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.BackgroundPassProperty, value);
            }
        }
        private static void BackgroundPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Brush value = (Brush)e.NewValue;
            passwordEye.borderInput.Background = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region BorderThicknessPass
        /// <summary>
        /// Default zero, so the border is invisible until a thickness is set.
        /// </summary>
        public static readonly DependencyProperty BorderThicknessPassProperty = DependencyProperty.Register("BorderThicknessPass", typeof(Thickness), typeof(PasswordEye),
            new PropertyMetadata(new Thickness(0.0), PasswordEye.BorderThicknessPassChanged));
        public Thickness BorderThicknessPass
        {
            get
            {
                return (Thickness)base.GetValue(PasswordEye.BorderThicknessPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.BorderThicknessPassProperty, value);
            }
        }
        private static void BorderThicknessPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Thickness value = (Thickness)e.NewValue;
            passwordEye.borderInput.BorderThickness = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region PaddingPass
        /// <summary>
        /// The value becomes the Margin of both boxes inside the border, which acts as inner
        /// padding. The default is 2.0 on each side.
        /// </summary>
        public static readonly DependencyProperty PaddingPassProperty = DependencyProperty.Register("PaddingPass", typeof(Thickness), typeof(PasswordEye),
            new PropertyMetadata(new Thickness(2.0), PasswordEye.PaddingPassChanged));
        public Thickness PaddingPass
        {
            get
            {
                return (Thickness)base.GetValue(PasswordEye.PaddingPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.PaddingPassProperty, value);
            }
        }
        private static void PaddingPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Thickness val = (Thickness)e.NewValue;
            // A chained assignment gives both boxes the same margin, so toggling between them does
            // not shift the text.
            passwordEye.pswInput.Margin =
                passwordEye.tbxInput.Margin = val;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        /// <summary>
        /// A separate value, set to 5 in the constructor and exposed for binding.
        /// PaddingPassChanged does not update it.
        /// </summary>
        private Thickness m_PaddingPassBinding;
        public Thickness PaddingPassBinding
        {
            get
            {
                return this.m_PaddingPassBinding;
            }
            set
            {
                this.m_PaddingPassBinding = value;
                OnPropertyChanged("PaddingPassBinding");
            }
        }
        #endregion

        #region MarginPass
        public static readonly DependencyProperty MarginPassProperty = DependencyProperty.Register("MarginPass", typeof(Thickness), typeof(PasswordEye),
            new PropertyMetadata(new Thickness(1.0), PasswordEye.MarginPassChanged));
        public Thickness MarginPass
        {
            get
            {
                return (Thickness)base.GetValue(PasswordEye.MarginPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.MarginPassProperty, value);
            }
        }
        private static void MarginPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Thickness value = (Thickness)e.NewValue;
            // The margin goes on the outer border, so it spaces the whole control from its
            // neighbours.
            passwordEye.borderInput.Margin = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region CornerRadiusPass
        public static readonly DependencyProperty CornerRadiusPassProperty = DependencyProperty.Register("CornerRadiusPass", typeof(CornerRadius), typeof(PasswordEye),
            new PropertyMetadata(new CornerRadius(0.0), PasswordEye.CornerRadiusPassChanged));
        public CornerRadius CornerRadiusPass
        {
            get
            {
                return (CornerRadius)base.GetValue(PasswordEye.CornerRadiusPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.CornerRadiusPassProperty, value);
            }
        }
        private static void CornerRadiusPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            CornerRadius value = (CornerRadius)e.NewValue;
            // Only the outer border is rounded. The inner boxes stay square and transparent.
            passwordEye.borderInput.CornerRadius = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region BorderBrushPass
        public static readonly DependencyProperty BorderBrushPassProperty = DependencyProperty.Register("BorderBrushPass", typeof(Brush), typeof(PasswordEye),
            new PropertyMetadata(Brushes.DarkGray, PasswordEye.BorderBrushPassChanged));
        public Brush BorderBrushPass
        {
            get
            {
                return (Brush)base.GetValue(PasswordEye.BorderBrushPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.BorderBrushPassProperty, value);
            }
        }
        private static void BorderBrushPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Brush value = (Brush)e.NewValue;
            // The default DarkGray matches the frame colour used by TypeStyle.Default.
            passwordEye.borderInput.BorderBrush = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region FontSizePass
        /// <summary>
        /// Default 9.0. Both boxes get the value so the text size stays the same when the eye is
        /// toggled.
        /// </summary>
        public static readonly DependencyProperty FontSizePassProperty = DependencyProperty.Register("FontSizePass", typeof(double), typeof(PasswordEye),
            new PropertyMetadata(9.0, PasswordEye.FontSizePassChanged));
        public double FontSizePass
        {
            get
            {
                return (double)base.GetValue(PasswordEye.FontSizePassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.FontSizePassProperty, value);
            }
        }
        private static void FontSizePassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            double value = (double)e.NewValue;
            passwordEye.pswInput.FontSize = value;
            passwordEye.tbxInput.FontSize = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region FontFamilyPass
        /// <summary>
        /// Default Tahoma. It is applied to both boxes so that the masked and plain text match.
        /// </summary>
        public static readonly DependencyProperty FontFamilyPassProperty = DependencyProperty.Register("FontFamilyPass", typeof(FontFamily), typeof(PasswordEye),
            new PropertyMetadata(new FontFamily("Tahoma"), PasswordEye.FontFamilyPassChanged));
        public FontFamily FontFamilyPass
        {
            get
            {
                return (FontFamily)base.GetValue(PasswordEye.FontFamilyPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.FontFamilyPassProperty, value);
            }
        }
        private static void FontFamilyPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            FontFamily value = (FontFamily)e.NewValue;
            passwordEye.pswInput.FontFamily = value;
            passwordEye.tbxInput.FontFamily = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region ForegroundPass
        public static readonly DependencyProperty ForegroundPassProperty = DependencyProperty.Register("ForegroundPass", typeof(Brush), typeof(PasswordEye),
            new PropertyMetadata(Brushes.Black, PasswordEye.ForegroundPassChanged));
        public Brush ForegroundPass
        {
            get
            {
                return (Brush)base.GetValue(PasswordEye.ForegroundPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.ForegroundPassProperty, value);
            }
        }
        private static void ForegroundPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Brush value = (Brush)e.NewValue;
            // The PasswordBox gets this brush only until the next PasswordInput change paints it
            // transparent. The TextBox keeps it.
            passwordEye.pswInput.Foreground = value;
            passwordEye.tbxInput.Foreground = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region FontWeightPass
        /// <summary>
        /// Default Normal, applied to both boxes like the other font settings.
        /// </summary>
        public static readonly DependencyProperty FontWeightPassProperty = DependencyProperty.Register("FontWeightPass", typeof(FontWeight), typeof(PasswordEye),
            new PropertyMetadata(FontWeights.Normal, PasswordEye.FontWeightPassChanged));
        public FontWeight FontWeightPass
        {
            get
            {
                return (FontWeight)base.GetValue(PasswordEye.FontWeightPassProperty);
            }
            set
            {
                base.SetValue(PasswordEye.FontWeightPassProperty, value);
            }
        }
        private static void FontWeightPassChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            FontWeight value = (FontWeight)e.NewValue;
            passwordEye.pswInput.FontWeight = value;
            passwordEye.tbxInput.FontWeight = value;
            PasswordEye.SetDefaultParams(passwordEye);
        }
        #endregion

        #region ImageEyeBrush
        /// <summary>
        /// Mirror of ImageEyeBrush for binding. It starts as Black from the constructor, matching
        /// the dependency property default.
        /// </summary>
        private Brush m_ImageEyeBrushBinding;
        public Brush ImageEyeBrushBinding
        {
            get
            {
                return this.m_ImageEyeBrushBinding;
            }
            // After notifying, it tints the current eye image, loading the closed one first if
            // none is cached. It then reassigns EyeDraw so bound consumers see the new colour.
            set
            {
                this.m_ImageEyeBrushBinding = value;
                this.OnPropertyChanged("ImageEyeBrushBinding");
                DrawingImage mDrawingImage = this.EyeDraw;
                ((GeometryDrawing)mDrawingImage.Drawing).Brush = this.m_ImageEyeBrushBinding;
                this.EyeDraw = mDrawingImage;
            }
        }
        /// <summary>
        /// IsEyeOpenChanged reads this brush too, so the drawing swapped in on each toggle keeps
        /// the chosen tint.
        /// </summary>
        public static readonly DependencyProperty ImageEyeBrushProperty = DependencyProperty.Register("ImageEyeBrush", typeof(Brush), typeof(PasswordEye),
            new PropertyMetadata(Brushes.Black, PasswordEye.ImageEyeBrushChanged));
        public Brush ImageEyeBrush
        {
            get
            {
                return (Brush)base.GetValue(PasswordEye.ImageEyeBrushProperty);
            }
            set
            {
                base.SetValue(PasswordEye.ImageEyeBrushProperty, value);
            }
        }
        private static void ImageEyeBrushChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            PasswordEye passwordEye = obj as PasswordEye;
            Brush value = (Brush)e.NewValue;
            // Routes through ImageEyeBrushBinding so the image is tinted at once, not just on the
            // next toggle.
            passwordEye.ImageEyeBrushBinding = value;
        }
        #endregion

        #region PasswordVisibility
        /// <summary>
        /// Starts Visible, the enum zero value. IsEyeOpenChanged sets it opposite to
        /// TextboxVisibility.
        /// </summary>
        private Visibility m_PasswordVisibility;
        public Visibility PasswordVisibility
        {
            get
            {
                return this.m_PasswordVisibility;
            }
            set
            {
                this.m_PasswordVisibility = value;
                OnPropertyChanged("PasswordVisibility");
            }
        }
        #endregion 

        #region TextboxVisibility
        private Visibility m_TextboxVisibility;
        /// <summary>
        /// Starts Collapsed from the constructor. After any toggle exactly one of this and
        /// PasswordVisibility is Visible.
        /// </summary>
        public Visibility TextboxVisibility
        {
            get
            {
                return this.m_TextboxVisibility;
            }
            set
            {
                this.m_TextboxVisibility = value;
                OnPropertyChanged("TextboxVisibility");
            }
        }
        #endregion

        /// <summary>
        /// Static, so the re-entry guard in PasswordInputChanged is shared by every PasswordEye
        /// instance rather than held per control.
        /// </summary>
        private static bool m_ignorePasswordInputChanged = false;
        private Visibility m_WaterMarkVisibility;
        /// <summary>
        /// Setting it also sets PassStarVisibility to the opposite state, so the watermark and the
        /// bullet string are never both shown.
        /// </summary>
        public Visibility WaterMarkVisibility
        {
            get
            {
                return m_WaterMarkVisibility;
            }
            set
            {
                m_WaterMarkVisibility = value;
                if (m_WaterMarkVisibility == Visibility.Visible)
                {
                    PassStarVisibility = Visibility.Collapsed;
                }
                else
                {
                    PassStarVisibility = Visibility.Visible;
                }
                OnPropertyChanged("WaterMarkVisibility");
            }
        }

        private string m_passwordText;

        /// <summary>
        /// Stores the value and also copies it into WatermarkText. It changes the watermark, not
        /// the entered password.
        /// </summary>
        public string PasswordText
        {
            get { return m_passwordText; }
            set
            {
                m_passwordText = value;
                WatermarkText = value;
                OnPropertyChanged("PasswordText");
            }
        }

        private Visibility m_PassStarVisibility;
        /// <summary>
        /// Written only by the WaterMarkVisibility setter. It starts Collapsed because the control
        /// starts empty.
        /// </summary>
        public Visibility PassStarVisibility
        {
            get
            {
                return m_PassStarVisibility;
            }
            set
            {
                m_PassStarVisibility = value;
                OnPropertyChanged("PassStarVisibility");
            }
        }

        #region Change Eye


        /// <summary>
        /// Clicking the eye image flips IsEyeOpen. IsEyeOpenChanged then swaps the boxes, copies
        /// the text and moves focus.
        /// </summary>
        private void imgEyeDraw_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEyeOpen)
            {
                this.IsEyeOpen = false;
            }
            else
            {
                this.IsEyeOpen = true;
            }
        }
        #endregion

        /// <summary>
        /// Mirrors the UserControl's own IsEnabled into IsEnabledControl, so disabling the control
        /// also dims it to 0.5 opacity.
        /// </summary>
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IsEnabledControl = (bool)e.NewValue;

        }
    }
}
