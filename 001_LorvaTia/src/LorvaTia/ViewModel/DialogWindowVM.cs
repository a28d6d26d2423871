/*
 * Base view model for dialog windows: virtual properties give the window's size, placement,
 * chrome, buttons and styling, and setters raise PropertyChanged so the bound view follows
 * changes. OnLoaded ties the model to its window (or to an owning model), merges a colour-style
 * dictionary into that window and may start a timer that later runs Cancel or OK on its own.
 * Closing stops those timers. Message boxes go either to a separate modal BaseDialog or, when the
 * owning model implements IModalControls and no owner window is given, into that owner's inline
 * modal-control list. The OK, Cancel, Apply and Extra commands are not created here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Interop;
using TorbeRo.Shared.WPF.Controls;
using LorvaTia.Controls;
using TorbeRo.Shared.WPF;
using GalroLio;
using System.Windows.Media;
using TorbeRo.Shared.DynamicProxies;

namespace LorvaTia.ViewModel
{
    /// <summary>
    /// Abstract base that a dialog's view binds to; subclasses change the window by overriding the
    /// virtual getters or by calling the protected setters.
    /// </summary>
    [Obfuscation]
    public abstract class DialogWindowVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix for log messages written from this class.
        /// </summary>
        const string ClsName = "DialogWindowVM";

        #region Window Properties
        public virtual string WindowConfigName { get { return string.Empty; } }
        public virtual int DefaultWidth { get { return -1; } } // use this or specify explicitly in user control - for default new instances
        public virtual int DefaultHeight { get { return -1; } } // use this or specify explicitly in user control - for default new instances
        public virtual bool SaveWindowLocation { get { return false; } }
        public virtual bool SaveWindowSize { get { return true; } } //Default: true
        public virtual bool ContentAffectsSize { get { return false; } } // Default: false
        public virtual int DefaultTop { get { return -1; } }
        public virtual int DefaultLeft { get { return -1; } }
        public virtual double MinWidth { get { return 0; } } //Default: 0
        public virtual double MinHeight { get { return 0; } } //Default: 0
        nint m_defaultMonitorHandle = System.IntPtr.Zero;   // in this monitor open window, if exists
        public virtual nint DefaultMonitorHandle { get { return m_defaultMonitorHandle; } set { m_defaultMonitorHandle = value; } }
        /// <summary>
        /// The title starts as the product name, so a dialog that never sets Title still shows one.
        /// </summary>
        string m_title = ProductInfo.GetProductName();
        public virtual System.String Title
        {
            get { return m_title; }
            set { m_title = value; OnPropertyChanged("Title"); }
        }
        public virtual System.Windows.Media.ImageSource Icon { get { return WpfInterop.IconToImageSource(GalroLio.Product.Resources.MainIcon); } }
        public virtual System.Windows.ResizeMode ResizeMode { get { return System.Windows.ResizeMode.NoResize; } }
        public virtual System.Windows.SizeToContent SizeToContent { get { return System.Windows.SizeToContent.WidthAndHeight; } }
        public virtual System.Windows.WindowStartupLocation WindowStartupLocation { get { return System.Windows.WindowStartupLocation.CenterScreen; } }

        /// <summary>
        /// Backing field keeps its default value until a subclass assigns WindowStyle through the
        /// protected setter.
        /// </summary>
        System.Windows.WindowStyle m_windowStyle;
        public System.Windows.WindowStyle WindowStyle
        {
            get { return this.m_windowStyle; }
            protected set { this.m_windowStyle = value; OnPropertyChanged("WindowStyle"); }
        }
        public virtual bool SaveTopmost { get { return false; } }

        bool m_topmost;
        public virtual bool Topmost
        {
            get { return m_topmost; }
            set { m_topmost = value; OnPropertyChanged("Topmost"); }
        }
        bool m_isPinned;
        public virtual bool IsPinned
        {
            get { return m_isPinned; }
            set { m_isPinned = value; OnPropertyChanged("IsPinned"); }
        }

        public virtual bool SaveOrientation { get { return false; } }
        Orientation m_orientation;
        public virtual Orientation Orientation
        {
            get { return m_orientation; }
            set { m_orientation = value; OnPropertyChanged("Orientation"); }
        }

        public virtual bool SaveCollapsedMode { get { return false; } }

        /// <summary>
        /// Plain auto-property: unlike most settable members here it raises no PropertyChanged, so
        /// a bound view only sees its value when it first reads it.
        /// </summary>
        public virtual bool IsCollapsed { get; set; }

        public System.Windows.Media.ImageSource TopBannerImageSource { get { return WpfInterop.BitmapToImageSource(GalroLio.Product.Resources.DialogTopBanner); } }

        public virtual Visibility TopBannerVisibility { get { return System.Windows.Visibility.Collapsed; } }

        public virtual Visibility MaximizeButtonVisibility { get { return System.Windows.Visibility.Collapsed; } }
        public virtual Visibility MinimizeButtonVisibility { get { return System.Windows.Visibility.Collapsed; } }

        #region DoNotShowInFuture and BottomPanel

        /// <summary>
        /// A null return is the default for this base class.
        /// </summary>
        public virtual string DoNotShowInFutureText { get { return null; } }  // the text is visible only if set
        public virtual Thickness DoNotShowInFutureMargin { get { return new Thickness(28, 0, 0, 12); } }
        bool m_doNotShowInFuture;
        public bool DoNotShowInFuture
        {
            get { return m_doNotShowInFuture; }
            set { m_doNotShowInFuture = value; OnPropertyChanged("DoNotShowInFuture"); }
        }

        public virtual Visibility BottomPanelVisibility { get { return System.Windows.Visibility.Collapsed; } }
        #endregion

        #region OK, Cancel and Apply Button properties

        /// <summary>
        /// Button captions start from the localized resources; subclasses replace them through the
        /// protected setters, which notify the view.
        /// </summary>
        string m_okButtonText = LorvaTia.Properties.Resources.btnOk_Text;
        public virtual string OkButtonText { get { return m_okButtonText; } protected set { m_okButtonText = value; OnPropertyChanged("OkButtonText"); } }
        string m_cancelButtonText = LorvaTia.Properties.Resources.btnCancel_Text;
        public virtual string CancelButtonText { get { return m_cancelButtonText; } protected set { m_cancelButtonText = value; OnPropertyChanged("CancelButtonText"); } }
        string m_applyButtonText = LorvaTia.Properties.Resources.btnApply_Text;
        public virtual string ApplyButtonText { get { return m_applyButtonText; } protected set { m_applyButtonText = value; OnPropertyChanged("ApplyButtonText"); } }

        /// <summary>
        /// All button visibilities start Collapsed, so a dialog shows no buttons until a subclass
        /// makes some visible.
        /// </summary>
        Visibility m_okButtonVisibility = Visibility.Collapsed;
        public virtual Visibility OkButtonVisibility
        {
            get { return m_okButtonVisibility; }
            // Also raises SysCloseButtonCommand, because that getter picks its command from the OK
            // and Cancel visibility.
            protected set { m_okButtonVisibility = value; OnPropertyChanged("OkButtonVisibility"); OnPropertyChanged("SysCloseButtonCommand"); }
        }
        Visibility m_cancelButtonVisibility = Visibility.Collapsed;
        public virtual Visibility CancelButtonVisibility
        {
            get { return m_cancelButtonVisibility; }
            // Raises SysCloseButtonCommand for the same reason as the OK setter, since Cancel
            // visibility decides that command first.
            protected set { m_cancelButtonVisibility = value; OnPropertyChanged("CancelButtonVisibility"); OnPropertyChanged("SysCloseButtonCommand"); }
        }
        Visibility m_applyButtonVisibility = Visibility.Collapsed;
        public virtual Visibility ApplyButtonVisibility
        {
            get { return m_applyButtonVisibility; }
            protected set { m_applyButtonVisibility = value; OnPropertyChanged("ApplyButtonVisibility"); }
        }

        public virtual bool OkButtonIsCancel { get { return false; } }

        /// <summary>
        /// True by default, so Cancel is the button tied to Esc unless this is set to false.
        /// </summary>
        bool m_cancelButtonIsCancel = true;
        public virtual bool CancelButtonIsCancel { get { return m_cancelButtonIsCancel; } set { m_cancelButtonIsCancel = value; OnPropertyChanged("CancelButtonIsCancel"); } }

        public virtual bool ApplyButtonIsCancel { get { return false; } }

        bool m_okButtonIsDefault;
        public virtual bool OkButtonIsDefault { get { return m_okButtonIsDefault; } set { m_okButtonIsDefault = value; OnPropertyChanged("OkButtonIsDefault"); } }
        /// <summary>
        /// The style is looked up in BaseDialog's shared button dictionary when the model is built;
        /// the key must exist there.
        /// </summary>
        object m_okButtonStyle = BaseDialog.ButtonTemplatesDictionary["OkButtonStyle"];
        public virtual object OkButtonStyle { get { return m_okButtonStyle; } set { m_okButtonStyle = value; OnPropertyChanged("OkButtonStyle"); } }

        public virtual bool CancelButtonIsDefault { get { return false; } }

        public virtual bool ApplyButtonIsDefault { get { return false; } }

        public virtual string CancelButtonSharedSizeGroup { get { return "buttonWidth"; } }
        
        string m_extraButtonText;
        public virtual string ExtraButtonText { get { return m_extraButtonText; } protected set { m_extraButtonText = value; OnPropertyChanged("ExtraButtonText"); } }

        Visibility m_extraButtonVisibility = Visibility.Collapsed;
        public virtual Visibility ExtraButtonVisibility
        {
            get { return m_extraButtonVisibility; }
            protected set { m_extraButtonVisibility = value; OnPropertyChanged("ExtraButtonVisibility"); }
        }
        /// <summary>
        /// The extra button starts with the Cancel button's style, not a style of its own.
        /// </summary>
        object m_extraButtonStyle = BaseDialog.ButtonTemplatesDictionary["CancelButtonStyle"];
        public virtual object ExtraButtonStyle { get { return m_extraButtonStyle; } set { m_extraButtonStyle = value; OnPropertyChanged("ExtraButtonStyle"); } }
        #endregion

        public virtual Visibility SysCloseButtonVisibility
        {
            get { return m_sysCloseButtonVisibility; }
            set { m_sysCloseButtonVisibility = value; OnPropertyChanged("SysCloseButtonVisibility"); }
        }
        Visibility m_sysCloseButtonVisibility;


        public virtual bool AllowDocking { get { return false; } }

        DataErrorInfoProxy m_editObject;
        public DataErrorInfoProxy EditObject
        {
            get { return m_editObject; }
            set { m_editObject = value; OnPropertyChanged("EditObject"); }
        }

        /// <summary>
        /// Every model starts with the "windowControlTemplateNormal" template from BaseDialog's
        /// window-template dictionary.
        /// </summary>
        object m_windowControlTemplate = BaseDialog.WindowTemplatesDictionary["windowControlTemplateNormal"];
        public virtual object WindowControlTemplate { get { return m_windowControlTemplate; } set { m_windowControlTemplate = value; OnPropertyChanged("WindowControlTemplate"); } }

        /// <summary>
        /// Theme file that SetWindowColorStyle merges into the owner window when OnLoaded runs.
        /// </summary>
        public virtual string ColorStyleFileName { get { return "WindowDefaultStyle.xaml"; } }


        /// <summary>
        /// Only stored: setting this raises no notification and nothing in this class reads it.
        /// </summary>
        string m_modalControlColorStyle = "ModalControlDefaultStyle.xaml";
        public string ModalControlColorStyle { get { return m_modalControlColorStyle; } set { m_modalControlColorStyle = value; } }

        public event EventHandler Closed;
        /// <summary>
        /// Public so whoever closes the view can raise Closed; without any subscriber the call does
        /// nothing.
        /// </summary>
        public void OnClosed()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Owning dialog model, set by OnLoaded when the sender is a DialogWindowVM;
        /// PrepareMessageBox checks it for IModalControls.
        /// </summary>
        private DialogWindowVM m_ownerWindowVM;
        public DialogWindowVM OwnerWindowVM { get { return m_ownerWindowVM; } set { m_ownerWindowVM = value; } }


        bool m_isFullScreen;
        public virtual bool IsFullScreen { get { return m_isFullScreen; } set { m_isFullScreen = value; OnPropertyChanged("IsFullScreen"); } }

        /// <summary>
        /// Derived on each read with no backing field, so MaximizeButtonCommand raises its change
        /// by hand; false while no owner window is set.
        /// </summary>
        public bool IsMaximized
        {
            get { return OwnerWindow != null && OwnerWindow.WindowState == System.Windows.WindowState.Maximized; }
        }

        Thickness m_dialogMargin = new Thickness(0);   // See BaseDialogControl.xaml
        public Thickness DialogMargin { get { return this.m_dialogMargin; } set { this.m_dialogMargin = value; OnPropertyChanged("DialogMargin"); } }

        Thickness m_controlMargin = new Thickness(20, 15, 20, 15);  // See ModalControlDefaultStyle.xaml ControlContainerStyle
        public Thickness ControlMargin { get { return this.m_controlMargin; } set { this.m_controlMargin = value; OnPropertyChanged("ControlMargin"); } }

        private Visibility m_titleBarVisibility = System.Windows.Visibility.Visible;
        public virtual Visibility TitleBarVisibility 
        {
            get { return m_titleBarVisibility; } 
            set { m_titleBarVisibility = value; OnPropertyChanged("TitleBarVisibility"); }
        }

        /// <summary>
        /// Null until the getter first runs, then cached.
        /// </summary>
        Thickness? m_modalControlBorderThickness;
        public virtual Thickness ModalControlBorderThickness
        {
            get
            {
                // The thickness is computed once from IsFullScreen, for example 0 when full screen
                // and 1 otherwise; toggling IsFullScreen later does not change a value that is
                // already cached.
                if (!m_modalControlBorderThickness.HasValue)
                {
                    m_modalControlBorderThickness = new Thickness(this.IsFullScreen ? 0 : 1);
                }
                return m_modalControlBorderThickness.Value;
            }
            set { m_modalControlBorderThickness = value; OnPropertyChanged("ModalControlBorderThickness"); }
        }

        public virtual Visibility LogoVisibility { get { return System.Windows.Visibility.Collapsed; } } // visible only if the user control is specified

        public virtual System.Windows.Visibility BackButtonVisibility { get { return System.Windows.Visibility.Visible; } }

        public virtual ScrollBarVisibility VerticalScrollBarVisibility { get { return ScrollBarVisibility.Auto; } }
        #endregion

        bool m_isDocking;
        public virtual bool IsDocking { get { return m_isDocking; } set { m_isDocking = value; OnPropertyChanged("IsDocking"); } }


        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public bool? DialogResult { get; set; }

        System.Windows.Window m_ownerWindow;
        /// <summary>
        /// Setting the window also refreshes Handle, so the two stay in step.
        /// </summary>
        public virtual System.Windows.Window OwnerWindow 
        {
            get { return m_ownerWindow; }
            set 
            {
                try
                {
                    m_ownerWindow = value;
                    // WindowInteropHelper gives IntPtr.Zero while the window has no native handle
                    // yet, so Handle can be zero even when a window is set.
                    Handle = m_ownerWindow == null ? IntPtr.Zero : new WindowInteropHelper(m_ownerWindow).Handle;
                }
                catch (Exception ex)
                {
                    LogHelper.LogInfo(string.Format("{0}.OwnerWindow.Set", ClsName), ex);
                }
                OnPropertyChanged("OwnerWindow"); 
            }
        }

#region Handle, Source

        /// <summary>
        /// Written by the OwnerWindow setter; also public to set.
        /// </summary>
        public IntPtr Handle { get; set; }
        public System.Windows.Interop.HwndSource Source { get; set; }
        #endregion

        #region Commands

        /// <summary>
        /// The constructor creates only the minimize and maximize commands; the OK, Cancel, Apply
        /// and Extra commands stay null unless this class or a subclass assigns them.
        /// </summary>
        public ICommand MinimizeButtonCommand { get; protected set; }
        public ICommand MaximizeButtonCommand { get; protected set; }
        public ICommand OkButtonCommand { get; protected set; }
        public ICommand CancelButtonCommand { get; protected set; }
        public ICommand ApplyButtonCommand { get; protected set; }
        public ICommand ExtraButtonCommand { get; protected set; }
        #endregion

#region SysCloseButtonCommand (None # Cancel # OK # Yes # No)
        /// <summary>
        /// Command for the title bar's close button: Cancel's command when Cancel is visible, else
        /// OK's when OK is visible, else null. The two visibility setters raise this property so
        /// the binding is refreshed.
        /// </summary>
        public ICommand SysCloseButtonCommand
        {
            get
            {
                if (this.CancelButtonVisibility == System.Windows.Visibility.Visible)
                    return this.CancelButtonCommand;
                else if (this.OkButtonVisibility == System.Windows.Visibility.Visible)
                    return OkButtonCommand;
                else
                    return null;
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Shared by every setter in this class; subclasses can override to raise extra
        /// notifications.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        protected DialogWindowVM()
        {
            // Minimize does nothing while no owner window is set.
            MinimizeButtonCommand = new CustomCommand(
                (parameter) =>
                {
                    if (null != OwnerWindow)
                        OwnerWindow.WindowState = System.Windows.WindowState.Minimized;
                }
            );

            MaximizeButtonCommand = new CustomCommand(
               (parameter) =>
               {
                   if (null != OwnerWindow)
                   {
                       var ws = OwnerWindow.WindowState;
                       // Toggles Normal to Maximized; any other state, Maximized or Minimized,
                       // goes back to Normal.
                       if (ws == System.Windows.WindowState.Normal)
                       {
                           OwnerWindow.WindowState = System.Windows.WindowState.Maximized;
                       }
                       else
                       {
                           OwnerWindow.WindowState = System.Windows.WindowState.Normal;
                       }
                       // IsMaximized has no setter, so its change is raised by hand after the
                       // state changes.
                       OnPropertyChanged("IsMaximized");
                   }
               }
            );

        }

        /// <summary>
        /// Loads a XAML resource dictionary from this assembly's Themes folder and merges it into
        /// the owner window; each call adds another merged dictionary.
        /// </summary>
        protected void SetWindowColorStyle(string colorStyleFileName)
        {
            // Returns with no change when the name is null or empty or when no owner window is set
            // yet, so it must run after OwnerWindow is assigned, as OnLoaded does.
            if (string.IsNullOrEmpty(colorStyleFileName))
                return;

            if (null == OwnerWindow)
                return;

            // For example "WindowDefaultStyle.xaml" becomes the relative URI
            // "/LorvaTia;component/Themes/WindowDefaultStyle.xaml".
            ResourceDictionary resDict1 = Application.LoadComponent(new Uri("/LorvaTia;component/Themes/" + colorStyleFileName, UriKind.Relative)) as ResourceDictionary;
            OwnerWindow.Resources.MergedDictionaries.Add(resDict1);

            // notify
            OnPropertyChanged("WindowControlTemplate");
            return;
        }


        /// <summary>
        /// Called by the view model to display a warning or an error
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>User input as MessageBoxResult</returns>
        public MessageBoxResult ShowMessageBox(MessageBoxParameters parameters)
        {
            MessageBoxVM dc;
            UserControl uc;
            BaseDialog dlg;
            PrepareMessageBox(parameters, out dc, out uc, out dlg);
            return ShowMessageBox(dc, uc, dlg);
        }


        #region MessageBoxAsDialog

        /// <summary>
        /// Static form that always opens a separate BaseDialog and blocks in ShowDialog, then
        /// returns the result the message box model holds. The window is topmost when the owner is
        /// null or not visible.
        /// </summary>
        public static MessageBoxResult ShowMessageBoxAsDialog(MessageBoxParameters parameters)
        {
            UserControl uc = new MessageBoxControl();
            var dc = new MessageBoxVM(parameters);
            uc.DataContext = dc;

            BaseDialog dlg = new BaseDialog()
            {
                UserControl = uc,
                Owner = parameters.OwnerWindow,
                Topmost = parameters.OwnerWindow == null || parameters.OwnerWindow.Visibility != System.Windows.Visibility.Visible,
                ShowInTaskbar = true,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            dlg.ShowDialog();
            return dc.MessageBoxResult;
        }

        /// <summary>
        /// Builds the message box model and control, and creates a BaseDialog unless no owner
        /// window is given and OwnerWindowVM implements IModalControls; in that case baseDialog
        /// stays null and the box is shown inside the owning model's modal controls.
        /// </summary>
        public void PrepareMessageBox(MessageBoxParameters parameters, out MessageBoxVM dataContext, out UserControl userControl, out BaseDialog baseDialog)
        {
            dataContext = new MessageBoxVM(parameters);

            userControl = new MessageBoxControl();
            userControl.DataContext = dataContext;

            baseDialog = null;
            if (null != parameters.OwnerWindow || !(OwnerWindowVM is IModalControls))
            {
                baseDialog = new BaseDialog()
                {
                    Owner = parameters.OwnerWindow != null && parameters.OwnerWindow.Visibility == System.Windows.Visibility.Visible ? parameters.OwnerWindow : null,
                    Topmost = parameters.OwnerWindow == null || parameters.OwnerWindow.Visibility != System.Windows.Visibility.Visible,
                    ShowInTaskbar = true,
                    WindowStartupLocation = parameters.OwnerWindow == null || parameters.OwnerWindow.Visibility != System.Windows.Visibility.Visible ? System.Windows.WindowStartupLocation.CenterScreen : System.Windows.WindowStartupLocation.CenterOwner
                };
            }
        }
        /// <summary>
        /// With a dialog, ShowDialog blocks until it closes; otherwise the control is passed to the
        /// owning model's ModalControls.Show. In both cases the result is read from the model as
        /// soon as that call returns.
        /// </summary>
        public MessageBoxResult ShowMessageBox(MessageBoxVM dataContext, UserControl userControl, BaseDialog baseDialog)
        {
            // modal dialog
            if (null != baseDialog)
            {
                baseDialog.UserControl = userControl;
                baseDialog.ShowDialog();
            }
            else    // main window
            {
                (OwnerWindowVM as IModalControls).ModalControls.Show(new ModalControlItem
                {
                    UserControl = userControl,
                });
            }
            return dataContext.MessageBoxResult;
        }
        #endregion


        /// <summary>
        /// Called when the view loads. A Window sender becomes OwnerWindow and gets the colour
        /// style merged in; a DialogWindowVM sender becomes OwnerWindowVM. The auto-complete timer
        /// starts either way.
        /// </summary>
        public virtual void OnLoaded(object sender, System.Windows.RoutedEventArgs e) 
        {
            if (sender is System.Windows.Window)
            {
                OwnerWindow = (System.Windows.Window)sender;
                SetWindowColorStyle(this.ColorStyleFileName);
            }
            else if (sender is DialogWindowVM)
            {
                OwnerWindowVM = sender as DialogWindowVM;
            }

            InitAutoCompleteTimer();
        }
        public virtual void OnContentRendered(object sender, EventArgs e) { }
        /// <summary>
        /// Disposes both timers and clears the fields so no tick runs after the dialog starts
        /// closing; errors from Dispose are ignored. The close itself is never cancelled here.
        /// </summary>
        public virtual void Closing(object sender, System.ComponentModel.CancelEventArgs e) 
        {
            // cancel auto-hide
            if (m_autoCompleteTimer != null)
            {
                try { m_autoCompleteTimer.Dispose(); }
                catch { }
                m_autoCompleteTimer = null;
			}

            // cancel countdown
            if (m_countdownTimer != null)
            {
                try { m_countdownTimer.Dispose(); }
                catch { }
                m_countdownTimer = null;
            }
        }
        
        #region Hide after n seconds
        /// <summary>
        /// Set to true by AutoComplete before it runs a command, so code run by Cancel or OK can
        /// tell a timeout from a click.
        /// </summary>
        public bool AutoCompleteFired = false;
        protected virtual int AutoCompleteMs { get { return 0; } }   // 0 or negative disables autocomplete

        #region forced timeout
        /// <summary>
        /// Starts a one-shot timer of AutoCompleteMs; with Timeout.Infinite as the period it fires
        /// once on a thread-pool thread.
        /// </summary>
        private void InitAutoCompleteTimer()
        {
            if (AutoCompleteMs <= 0)
                return;

            m_autoCompleteTimer = new System.Threading.Timer(
                    new System.Threading.TimerCallback((state) =>
                    {
                        try
                        {
                            // The callback first disposes the timer and clears the field, then
                            // moves the work to the UI thread; errors are logged, not rethrown.
                            m_autoCompleteTimer.Dispose();
                            m_autoCompleteTimer = null;

                            CallAutoComplete(); 
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogInfo(string.Format("{0}.AutoCompleteTimer", ClsName), ex);
                        }
                    })
                    , null // state to pass to the ThreadPool
                    , AutoCompleteMs  // delay
                    , System.Threading.Timeout.Infinite // no period
                );

            if (AutoCompleteCountdownVisibility == Visibility.Visible)
            {
                // Integer seconds: 5000 ms gives 5, while 1500 ms gives 1, which fails the check
                // below so no countdown is shown.
                m_countdownValue = AutoCompleteMs / 1000;
                if (m_countdownValue > 1)
                {
                    this.CountdownValue = m_countdownValue;
                    // Due time 0 makes the first tick run at once, so 5000 ms shows 5 and then 4
                    // almost together, then one step less each second.
                    m_countdownTimer = new System.Threading.Timer(
                        new System.Threading.TimerCallback((state) =>
                        {
                            m_countdownValue--;
                            this.CountdownValue = m_countdownValue;
                        })
                        , null // state to pass to the ThreadPool
                        , 0 // delay
                        , 1000 // period
                    );
                }
            }
        }

        /// <summary>
        /// Marshals AutoComplete onto the UI thread, because the timer callback runs on a pool
        /// thread and the commands work on the window; errors are logged.
        /// </summary>
        private void CallAutoComplete()
        {
            // auto hide or auto cancel modal control by pressing "Esc" or "Cancel" (if the dialog has this object)
            WpfInterop.InvokeOnUiThread(() =>
              {
                  try
                  {
                      AutoComplete();
                  }
                  catch (Exception ex)
                  {
                      LogHelper.LogInfo(string.Format("{0}.AutoComplete", ClsName), ex);
                  }
              }
            );
        }
        /// <summary>
        /// Runs the Cancel command when Cancel is visible, otherwise OK when OK is visible; with
        /// neither visible only the flag is set. Subclasses can override this for other timeout
        /// behaviour.
        /// </summary>
        protected virtual void AutoComplete()
        {
            AutoCompleteFired = true;
            
            // cancel button overrides okcommand
            // Cancel
            if (CancelButtonVisibility == Visibility.Visible)
                CancelButtonCommand.Execute(null);
            // Or OK
            else if (OkButtonVisibility == Visibility.Visible)
                OkButtonCommand.Execute(null);
        }

        System.Threading.Timer m_autoCompleteTimer;
        System.Threading.Timer m_countdownTimer;
        int m_countdownValue;
        public virtual System.Windows.Visibility AutoCompleteCountdownVisibility { get { return System.Windows.Visibility.Collapsed; } }
        public virtual string AutoCompleteCountdownFormat { get { return "Closing in {0} seconds"; } }
        /// <summary>
        /// Write-only property: values below 1 are ignored, so the shown text is not notified after
        /// reaching 1, while the tick callback still lowers the field itself.
        /// </summary>
        int CountdownValue { 
            set 
            {
                if (value >= 1)
                {
                    m_countdownValue = value;
                    OnPropertyChanged("CountdownText");
                }
            } 
        }
        /// <summary>
        /// Formats the current seconds into AutoCompleteCountdownFormat, for example "Closing in 3
        /// seconds"; gives null when the format is null or empty.
        /// </summary>
        public string CountdownText { 
            get 
            {
                if (string.IsNullOrEmpty(this.AutoCompleteCountdownFormat))
                    return null;
                return string.Format(this.AutoCompleteCountdownFormat, m_countdownValue.ToString()); 
            } 
        }
        #endregion

        #endregion
    }
}
