/*
 * Code-behind for the incoming-connection control. It reads the window's
 * IncomingConnectionWindowVM when the DataContext changes. The owner window is told to stay open
 * while the menu button's context menu is showing. The chat expander's state is copied into the
 * connection view model, and a participant's speak permission is toggled from the row the clicked
 * element sits in.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LorvaTia.Shared.WPF.Controls;
using LorvaTia.ViewModel;
using TorbeRo.Shared.WPF;

namespace LorvaTia.Controls
{
    [global::System.Reflection.Obfuscation]
    public partial class IncomingConnectionControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// No default metadata is given, so the value starts as null. PropertyChanged is raised
        /// only when the CLR setter below is used; bindings and XAML call SetValue directly and
        /// skip it.
        /// </summary>
        public static readonly DependencyProperty ChatControlProperty =
            DependencyProperty.Register("ChatControl", typeof (UserControl), typeof (IncomingConnectionControl));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This stays null until DataContextChanged supplies an IncomingConnectionWindowVM, and it
        /// becomes null again if the DataContext changes to any other type.
        /// </summary>
        private IncomingConnectionWindowVM m_dataContext;

        public IncomingConnectionControl()
        {
            InitializeComponent();
            // The view model comes from the window (inherited), after construction.
            DataContextChanged += (s, e) => m_dataContext = DataContext as IncomingConnectionWindowVM;
        }

        public UserControl ChatControl
        {
            get { return (UserControl) GetValue(ChatControlProperty); }
            set
            {
                SetValue(ChatControlProperty, value);
                OnPropertyChanged("ChatControl");
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The down and up previews are both swallowed, so neither half of a right-click reaches an
        /// ancestor.
        /// </summary>
        private void menuButton_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // this will block propagation of standard context menu to the upper level
        }

        private void menuButton_OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true; // this will block propagation of standard context menu to the upper level
        }

        private void menuButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The keep-open flag is set before the menu is opened, so it is already true before
            // contextMenu_Opened runs. contextMenu_Closed resets it to false.
            m_dataContext.OwnerWindow.SetKeepWindowOpen(true);
            Extensions.OpenButtonContextMenu(sender, PlacementMode.Bottom);
        }

        private void contextMenu_Opened(object sender, RoutedEventArgs e)
        {
            m_dataContext.OwnerWindow.SetKeepWindowOpen(true);
        }

        private void contextMenu_Closed(object sender, RoutedEventArgs e)
        {
            m_dataContext.OwnerWindow.SetKeepWindowOpen(false);
        }

        private void chatControlExpander_OnExpanded(object sender, RoutedEventArgs e)
        {
            // The null check skips the update while no window view model is attached.
            if (m_dataContext != null)
            {
                m_dataContext.ConnectionControlVM.IsMeetingChatPanelExpanded = true;
            }
        }

        private void chatControlExpander_OnCollapsed(object sender, RoutedEventArgs e)
        {
            if (m_dataContext != null)
            {
                m_dataContext.ConnectionControlVM.IsMeetingChatPanelExpanded = false;
            }
        }

        private void btnToggleCanSpeak_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The row's view model is reached through the clicked element's direct parent Grid.
            // The method returns silently if that parent is not a Grid or its DataContext is not
            // an IncomingConnectionInfoVM.
            Grid grid = ((FrameworkElement)sender).Parent as Grid;
            if (grid == null)
            {
                return;
            }

            var parentDataContext = grid.DataContext as IncomingConnectionInfoVM;
            if (parentDataContext == null)
            {
                return;
            }

            // The command runs with a null parameter, and only while ToggleClientCanSpeakEnabled
            // is true.
            if (parentDataContext.ToggleClientCanSpeakEnabled)
            {
                parentDataContext.ToggleClientCanSpeakCommand.Execute(null);
            }
        }
    }
}
