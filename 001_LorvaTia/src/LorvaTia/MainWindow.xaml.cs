/*
 * Code-behind for the main window. After InitializeComponent it reads its DataContext as a
 * RemoteDesktopWindowVM, keeps it, and calls AttachLoginScreens. The window's Loaded, Closing and
 * Closed events are passed on to that view model, and each handler logs exceptions instead of
 * throwing them. A static, lazily created resource dictionary exposes image resources.
 * Right-button preview events are swallowed, and keyboard focus is held on the message box screen
 * while it is visible.
 */
using MainWindowVM = LorvaTia.ViewModel.RemoteDesktopWindowVM;
using LorvaTia.ViewModel;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorvaTia
{
    [Obfuscation]
    public partial class MainWindow
    {
        #region Ресурсы
        private const string ClsName = "MainWindow";

        /// <summary>
        /// Shared by all MainWindow instances; it is created on the first read of
        /// ResourceDictionary and reused afterwards.
        /// </summary>
        private static ResourceDictionary m_resourceDictionary;
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                try
                {
                    // Создать ResourceDictionary, если он не был создан ранее
                    if (null == m_resourceDictionary)
                    {
                        // Loads Templates/Images.xaml from the LorvaTia assembly. If this throws,
                        // the error is logged and the getter returns null; a later read tries
                        // again.
                        m_resourceDictionary = new ResourceDictionary { Source = new Uri("/LorvaTia;component/Templates/Images.xaml", UriKind.RelativeOrAbsolute) };
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogInfo(string.Format("{0}.ResourceDictionary.Get", ClsName), ex);
                }

                return m_resourceDictionary;
            }
        }
        #endregion

        #region Поля и свойства
        readonly MainWindowVM m_dataContext;
        #endregion

        #region Конструктор
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                // Read after InitializeComponent so a DataContext set by the markup is available.
                // If construction fails before this line, the field stays null, and the window
                // handlers' calls throw and are logged.
                m_dataContext = (MainWindowVM)DataContext;
                AttachLoginScreens();
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Ctor", ClsName), ex);
            }
        }
        #endregion

        private void button_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the tunneling event as handled stops the right-button press from reaching
            // the target element's own handlers.
            e.Handled = true;
        }

        private void button_OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void mainMenuButton_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (null == button)
            {
                return;
            }

            button.ContextMenu.IsEnabled = true;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            button.ContextMenu.IsOpen = true;
        }

        #region Обработчики событий окна
        // Окно загружено
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                m_dataContext.OnLoaded(sender, e);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Loaded", ClsName), ex);
            }
        }

        // Окно собирается закрыться
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The view model gets the CancelEventArgs, so it can set Cancel to keep the window
                // open.
                m_dataContext.Closing(sender, e);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Closing", ClsName), ex);
            }
        }

        // Окно закрылось
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                m_dataContext.Closed(sender, e);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.Closed", ClsName), ex);
            }
        }
        #endregion

        #region Обработчики элементов окна

        private void MessageBoxScreen_OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // While the message box screen is visible, handling the preview event cancels the
            // focus change and keeps keyboard focus inside it.
            if (messageBoxScreen.Visibility == Visibility.Visible)
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
