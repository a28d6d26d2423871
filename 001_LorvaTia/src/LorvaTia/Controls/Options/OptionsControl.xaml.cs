/*
 * Keeps the options tree's selection in step with the view model's selected category. It stops a
 * move away from a page whose edited object fails validation, and it moves selection off group
 * nodes that have no page of their own. The key preview handler sets a flag that the next
 * selection change reads and clears, and a mouse press clears it, so only an upward arrow-key move
 * is sent to the previous entry. Each reselection waits for the tree's next LayoutUpdated, through
 * a one-shot handler that removes itself before acting.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorvaTia.ViewModel;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.Controls.Options
{
    [System.Reflection.
Obfuscation(Exclude = true)
]
    public partial class OptionsControl : IClearCastToolTip
    {
        /// <summary>
        /// Cast once, right after InitializeComponent; the tree handlers use this captured value,
        /// while ClearCastToolTip reads DataContext again on each call.
        /// </summary>
        private readonly OptionsDialogVM m_dataContext;
        /// <summary>
        /// Set by Left or Up when the current category is not the first entry; read and reset by
        /// the next selection change, and cleared by any mouse press on the tree.
        /// </summary>
        private bool m_selectedItemChangedViaKeyboard;

        
        public OptionsControl()
        {
            InitializeComponent();
            m_dataContext = (OptionsDialogVM) DataContext;

            // Once the control is loaded, focus moves to its first focusable element.
            Loaded += (sender, e) => MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        /// <summary>
        /// Passes the call on to the selected category's page when that page implements the same
        /// interface; does nothing when no category is selected.
        /// </summary>
        public void ClearCastToolTip()
        {
            if (((OptionsDialogVM) DataContext).SelectedCategory == null)
                return;

            if (((OptionsDialogVM) DataContext).SelectedCategory.Control is IClearCastToolTip)
            {
                ((IClearCastToolTip)((OptionsDialogVM)DataContext).SelectedCategory.Control).ClearCastToolTip();
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var oldSelection = e.OldValue as TreeNode;
            var newSelection = e.NewValue as TreeNode;
            // The flag is copied and reset before any early return, so it affects only this one
            // selection change.
            bool selectedItemChangedViaKeyboard = false;
            if (m_selectedItemChangedViaKeyboard)
            {
                selectedItemChangedViaKeyboard = true;
                m_selectedItemChangedViaKeyboard = false;
            }

            if (oldSelection != null && oldSelection.Control != null)
            {
                // The old page's DataContext must be a DialogWindowVM, or this cast throws.
                var model = ((DialogWindowVM)oldSelection.Control.DataContext).EditObject;
                if (model != null)
                {
                    model.Validate();
                    // Example: leaving a page with an invalid edit returns selection to that page
                    // after layout and shows model.Error with an OK button and the Hand icon.
                    if (model.HasErrors)
                    {
                        EventHandler layoutUpdatedHandler = null;
                        layoutUpdatedHandler = (a, b) =>
                        {
                            treeView.LayoutUpdated -= layoutUpdatedHandler;
                            // SelectedCategory still points at the old page, because the
                            // assignment at the end of the method was skipped.
                            m_dataContext.SelectedCategory.IsSelected = true;
                            ((DialogWindowVM)DataContext).ShowMessageBox(new MessageBoxParameters
                                                                               {
                                                                                   MessageText = model.Error,

                                                                                   MessageBoxButton =
                                                                                       MessageBoxButton.OK,
                                                                                   MessageBoxImage =
                                                                                       MessageBoxImage.
                                                                                       Hand
                                                                               });
                        };
                        treeView.LayoutUpdated += layoutUpdatedHandler;
                        e.Handled = true;
                        return;// Exit the method (call it again in layoutUpdatedHandler after current selection is changed)
                    }
                }
            }

            //If the selected value doesn't have a control then select first child
            if (newSelection != null && newSelection.Control == null)
            {
                // Position in the flat OptionsCategory list; -1 when the group is not in it.
                int index = m_dataContext.OptionsCategory.IndexOf(newSelection);

                TreeNode newSelectedValue;
                if (selectedItemChangedViaKeyboard && index > 0)
                {
                     // Moving up by keyboard onto a group node goes to the entry before it. A group
                     // at the first entry or absent from the list selects its first child instead.
                     newSelectedValue = m_dataContext.OptionsCategory[index - 1];
                }
                else
                {
                     // First() throws if the group node has no child nodes.
                     newSelectedValue = newSelection.Nodes.First();
                }

                EventHandler layoutUpdatedHandler = null;
                layoutUpdatedHandler = (a, b) =>
                    {
                        treeView.LayoutUpdated -= layoutUpdatedHandler;
                        newSelectedValue.IsSelected = true;
                    };
                treeView.LayoutUpdated += layoutUpdatedHandler;
                e.Handled = true;
                return;//Exit the method (call it again in layoutUpdatedHandler)
            }

            // Reached only when validation passed, or there was no old page, and the new node has
            // a page or is null.
            m_dataContext.SelectedCategory = newSelection;
        }

        private void TreeView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                    // Example: index 3 or -1 (the current category is not in the list) sets the
                    // flag; index 0 leaves it clear, since there is no entry before it.
                    int index = m_dataContext.OptionsCategory.IndexOf(m_dataContext.SelectedCategory);

                    if (index == -1 || index > 0)
                    {
                        m_selectedItemChangedViaKeyboard = true;
                    }
                    break;
            }
        }

        private void TreeView_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            m_selectedItemChangedViaKeyboard = false;
        }
    }
}
