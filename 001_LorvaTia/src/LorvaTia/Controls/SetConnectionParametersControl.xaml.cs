/*
 * A WPF user control for editing the connection parameters of a ContactNode, exposing
 * ConnectCommand and ContactNode as bindable dependency properties. Whenever ContactNode changes,
 * AdjustControl copies it, or a new empty ContactNode when it is null, into the
 * SetConnectionParametersVM held in DataContext. For a new node with a blank Id, it also focuses
 * the ID box. Typed and pasted text in that box is checked with RaServerConfig validators. The
 * Connect button's own context menu is suppressed and is opened only through the drop-down button,
 * placed relative to the button.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using LorvaTia.ViewModel;
using InputManager = System.Windows.Input.InputManager;
using GalroLio.Common;

namespace LorvaTia.Controls
{
    [System.Reflection.Obfuscation]
    public partial class SetConnectionParametersControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix for the method name written to the log when AdjustControl fails.
        /// </summary>
        private const string ClsName = "SetConnectionParametersControl";
        public static readonly DependencyProperty ConnectCommandProperty = DependencyProperty.Register("ConnectCommand", typeof (ICommand), typeof (SetConnectionParametersControl));

        /// <summary>
        /// AdjustControl runs as the change callback each time the ContactNode value changes.
        /// </summary>
        public static readonly DependencyProperty ContactNodeProperty =
            DependencyProperty.Register("ContactNode", typeof (ContactNode), typeof (SetConnectionParametersControl), new FrameworkPropertyMetadata(AdjustControl));

        /// <summary>
        /// Assumes DataContext is a SetConnectionParametersVM; any other DataContext makes the cast
        /// throw, and the exception is only logged.
        /// </summary>
        private static void AdjustControl(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var owner = source as SetConnectionParametersControl;
                if (owner == null)
                {
                    return;
                }

                // Clearing the property leaves the view model with a fresh empty node rather than
                // null.
                if (owner.ContactNode == null)
                {
                    ((SetConnectionParametersVM)owner.DataContext).ContactNode = new ContactNode();
                    return;
                }

                ((SetConnectionParametersVM)owner.DataContext).ContactNode = owner.ContactNode;

                // Set default Focus
                if (owner.ContactNode.IsNew)
                {
                    object valueObj;
                    // If EditObject has no Id member, valueObj stays null, so the Id counts as
                    // blank and the ID box gets focus.
                    owner.ContactNode.EditObject.TryGetMember("Id", out valueObj);
                    var idString = valueObj as string;
                    if (string.IsNullOrWhiteSpace(idString))
                    {
                        owner.txtComputerID.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.AdjustControl", ClsName), ex);
            }
        }

        public SetConnectionParametersControl()
        {
            InitializeComponent();
        }

        [Category("Action")]
        [Bindable(true)]
        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand ConnectCommand
        {
            get { return (ICommand) GetValue(ConnectCommandProperty); }
            // Bindings and styles call SetValue directly, so PropertyChanged is raised only when
            // this CLR setter is used from code.
            set
            {
                SetValue(ConnectCommandProperty, value);
                OnPropertyChanged("ConnectCommand");
            }
        }

        public ContactNode ContactNode
        {
            get { return (ContactNode) GetValue(ContactNodeProperty); }
            set
            {
                SetValue(ContactNodeProperty, value);
                OnPropertyChanged("ContactNode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed after the null check cannot cause
            // a null call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Blokada wprowadzania nieprawidlowych znakow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtComputerID_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled stops the text from reaching the box, so only fragments
            // that pass the check are inserted.
            e.Handled = !RaServerConfig.IsValidIdFragment(e.Text);
        }

        /// <summary>
        /// Blokada w przypadku wklejania niewlasciwej wartosci
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtComputerID_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text clipboard data cancels the paste outright.
            if (e.DataObject.GetDataPresent(typeof (string)))
            {
                var pastedText = (string) e.DataObject.GetData(typeof (string));
				// Only the ID extracted from the formatted string is validated; if it passes, the
				// paste goes ahead with the original pasted text.
				var id = RaServerConfig.ExtractIdFromFormattedString(pastedText);
				if (!RaServerConfig.IsValidId(id)) 
				{
					e.CancelCommand();
				}
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Nieotwieranie menu dla przycisku w sytuacji domyslnej
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnect_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Suppressing the menu here means right-clicking never opens it; it appears only
            // through ShowConnectContextMenu.
            var contextMenu = btnConnect.ContextMenu;
            if (contextMenu == null)
            {
                return;
            }

            btnConnect.ContextMenu.IsOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// Wyswietlenie ContextMenu dla przycisku
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowConnectContextMenu(object sender, MouseButtonEventArgs e)
        {
            var contextMenu = btnConnect.ContextMenu;
            if (contextMenu == null)
            {
                return;
            }

            // Left placement aligns the menu's right edge with the button's left edge. The offsets
            // shift it by the button's size: for a 120×30 button, it moves 120 right and 30 down,
            // so it sits just below the button, right-aligned.
            btnConnect.ContextMenu.PlacementTarget = btnConnect;
            btnConnect.ContextMenu.Placement = PlacementMode.Left;
            btnConnect.ContextMenu.HorizontalOffset = btnConnect.ActualWidth;
            btnConnect.ContextMenu.VerticalOffset = btnConnect.ActualHeight;

            ContextMenuService.SetPlacement(btnConnect, PlacementMode.Left);
            btnConnect.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Wyswietlenie ContextMenu dla dropDownButton
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void connectDropDownButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The mouse event arguments are built only to fit the method signature, with timestamp
            // 0; ShowConnectContextMenu does not read them.
            ShowConnectContextMenu(sender, new MouseButtonEventArgs(InputManager.Current.PrimaryMouseDevice, 0, MouseButton.Left));
            e.Handled = true;
        }
    }
}
