/*
 * Builds and runs a full-screen options window whose categories form a tree of nodes, each of
 * which may hold a settings control whose DataContext is a DialogWindowVM with an edit object.
 * SetParameters must run first. It builds the tree, links the security and miscellaneous view
 * models and begins an edit on every edit object. The owner-window setter, OnLoaded and the window
 * properties all read the tree or the parameters it stores. OK validates the selected category,
 * ends and saves every root node and writes the configuration, while Cancel cancels every edit.
 * Both close through CloseDialog, which chooses its path by IsConfigurationDialog.
 */
using System.Windows;
using TorbeRo.Shared.WPF;
using LorvaTia.Controls;
using LorvaTia.Controls.Options;
using GalroLio.Common;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Options;
using System.ComponentModel;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Threading;
using System;
using System.Windows.Markup;
using TorbeRo.Shared.DynamicProxies;

using System.Reflection;

namespace LorvaTia.ViewModel
{
    using Obfuscation = System.Reflection.ObfuscationAttribute;

	[@Obfuscation(Feature = "properties renaming")]
    public class OptionsDialogVM : DialogWindowVM
    {
        #region Private members

        /// <summary>
        /// Set only by SetParameters and null until then; SizeToContent, WindowConfigName and
        /// CloseDialog read IsConfigurationDialog from it without a null check.
        /// </summary>
        private OptionsDialogParameters m_parameters;
        /// <summary>
        /// Root nodes of the category tree, replaced as a whole in SetParameters so that a single
        /// PropertyChanged announces the full tree.
        /// </summary>
        private TreeNodeCollection m_optionsCategory;
        /// <summary>
        /// Read by Apply, which validates only this category's edit object before saving all nodes.
        /// </summary>
        private TreeNode m_selectedCategory;

        #endregion

        #region Public properties

        public TreeNodeCollection OptionsCategory
        {
            get { return m_optionsCategory; }
            set
            {
                m_optionsCategory = value;
                OnPropertyChanged("OptionsCategory");
            }
        }

        public TreeNode SelectedCategory
        {
            get { return m_selectedCategory; }
            set
            {
                m_selectedCategory = value;
                OnPropertyChanged("SelectedCategory");
            }
        }

        public override string Title
        {
            get { return Resources.OptionsDialog_Title; }
        }

        public override Visibility BottomPanelVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public override Visibility OkButtonVisibility
        {
            get { return Visibility.Visible; }
        }

        public override Visibility CancelButtonVisibility
        {
            get { return Visibility.Visible; }
        }

        public override Visibility ApplyButtonVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public override ResizeMode ResizeMode
        {
            get { return ResizeMode.CanResize; }
        }

        public override SizeToContent SizeToContent
        {
            get
            {
                // A configuration dialog is sized manually and gets the saved window name
                // "OptionsWindow"; any other dialog keeps the base sizing and has no configuration
                // name.
                if (m_parameters.IsConfigurationDialog)
                    return SizeToContent.Manual;
                return base.SizeToContent;
            }
        }

        public override string WindowConfigName
        {
            get
            {
                if (m_parameters.IsConfigurationDialog)
                    return "OptionsWindow";
                return null;
            }
        }

        public override int DefaultWidth
        {
            get { return 672; }
        }

        public override int DefaultHeight
        {
            get { return 465; }
        }

        public override Window OwnerWindow
        {
            get
            {
                return base.OwnerWindow;
            }
            set
            {
                base.OwnerWindow = value;

                // OptionsCategory must already exist here, so SetParameters has to run before the
                // owner is assigned, or this loop dereferences null.
                foreach (var node in OptionsCategory)
                {
                    node.SetControlOwnerWindow(value);
                }           
            }
        }

        public override bool IsFullScreen
        {
            get { return true; }
        }

        public override Visibility TitleBarVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public override Visibility LogoVisibility
        {
            get { return Visibility.Visible; }
        }

        #endregion


        #region Constructor

        public OptionsDialogVM()
        {
            ControlMargin = new System.Windows.Thickness(0);

            ApplyButtonCommand = new CustomCommand((parameter) =>
            {
                this.Apply();
            });

            OkButtonCommand = new CustomCommand((parameter) =>
            {
                // When Apply fails, DialogResult stays unset and the dialog stays open so the
                // input can be corrected.
                if (!Apply())
                    return;

                DialogResult = true;
                CloseDialog();
            });

            // Cancel undoes the edit begun in SetParameters on each node that has a control,
            // nested nodes included, then closes without saving.
            CancelButtonCommand = new CustomCommand((parameter) =>
            {
                foreach (var treeNode in OptionsCategory)
                {
                    if (treeNode.Control != null)
                    {
                        // The cast assumes every control's DataContext derives from
                        // DialogWindowVM; any other type throws InvalidCastException here.
                        var editObject = ((DialogWindowVM)treeNode.Control.DataContext).EditObject;
                        if (editObject != null)
                            editObject.CancelEdit();
                    }
                    // Nested nodes are reached only through this recursion, for example the two
                    // under Incoming Connection, which itself has no control.
                    EditChildNodes(treeNode, false);
                }
                CloseDialog();
            });
        }

        #endregion

        #region Private methods

        private void CloseDialog()
        {
            // A configuration dialog closes its owner window directly; otherwise OnClosed is
            // called and no window is closed here.
            if (m_parameters.IsConfigurationDialog)
                OwnerWindow.Close();
            else
                this.OnClosed();
        }

        /// <summary>
        /// Begins or cancels the edit on every nested node below the given node.
        /// </summary>
        private static void EditChildNodes(TreeNode parent, bool begin)
        {
            // Leaves in the tree built by SetParameters never set Nodes, so a null collection ends
            // the recursion.
            if (parent.Nodes == null)
                return;

            foreach (var childNode in parent.Nodes)
            {
                if (childNode.Control != null)
                {
                    var editObject = ((DialogWindowVM)childNode.Control.DataContext).EditObject;
                    if (editObject != null)
                    {
                        if (begin)
                            editObject.BeginEdit();
                        else
                            editObject.CancelEdit();
                    }
                }
                // Depth-first: each child's own children are handled right after it, so nesting of
                // any depth gets the same begin or cancel.
                EditChildNodes(childNode, begin);
            }
        }

        #endregion

        public void SetParameters(OptionsDialogParameters parameters)
        {
            m_parameters = parameters;

            // Five root nodes. The second, Incoming Connection, has no control, groups Security
            // and Miscellaneous and is marked AlwaysExpanded.
            var optionsCategory = new TreeNodeCollection()
            {
                new TreeNode()
                    {
                        DisplayName = Resources.strGeneral,
                        Image = BaseDialog.ResourceDictionary["generalOptionsPicture"],
                        Control = new GeneralOptionsControl()
                    },
                    new TreeNode()
                    {
                        DisplayName = "Incoming Connection",
                        Nodes = new TreeNodeCollection()
                        {
                            new TreeNode()
                            {
                                DisplayName = Resources.strOptionsTitle_Security,
                                Image = BaseDialog.ResourceDictionary["securePicture"],
                                Control = new SecurityOptionsControl()
                            },
                            new TreeNode()
                            {
                                DisplayName = Resources.strOptionsTitle_Miscellaneous,
                                Image = BaseDialog.ResourceDictionary["miscellaneousPicture"],
                                Control = new MiscellaneousOptionsControl()
                            }
                        },

                        AlwaysExpanded = true
                    },
                    new TreeNode()
                    {
                        DisplayName = Resources.strOptionsTitle_FileTransfer,
                        Image = BaseDialog.ResourceDictionary["transferOptionsPicture"],
                        Control = new FileTransferOptionsControl()
                    },
                    new TreeNode()
                    {
                        DisplayName = Resources.strProxySetting_Menu,
                        Image = BaseDialog.ResourceDictionary["ProxyOptionsPicture"],
                        Control = new ProxySettingsControl()
                    },
                    new TreeNode()
                    {
                        DisplayName = Resources.strOptionsTitle_Logging,
                        Image = BaseDialog.ResourceDictionary["loggingPicture"],
                        Control = new LoggingOptionsControl()
                    }
            };

            // Fixed positions: index 1 is Incoming Connection, and its children 0 and 1 are
            // Security and Miscellaneous. Reordering the tree above makes the as-cast yield null
            // and the next line throw.
            var securityOptionsControl = optionsCategory[1].Nodes.ElementAt(0).Control as SecurityOptionsControl;
            var securityOptionsControlVM = (SecurityOptionsControlVM)securityOptionsControl.DataContext;
            securityOptionsControlVM.ConnectionControlVM = m_parameters.ConnectionControl;

            // The miscellaneous view model receives the same security view model and a command
            // that jumps to the Security category.
            var miscellaneousOptionsControl = optionsCategory[1].Nodes.ElementAt(1).Control as MiscellaneousOptionsControl;

            ((MiscellaneousOptionsControlVM)miscellaneousOptionsControl.DataContext).SecurityOptionsControlVM = securityOptionsControlVM;

            ((MiscellaneousOptionsControlVM)miscellaneousOptionsControl.DataContext).GoToSecurityOptionsCommand = new CustomCommand((parameter) =>
            {
                SelectCategoryNode(typeof(SecurityOptionsControl));
                // It is reset to false first so that the later true is always a change from false.
                // Queuing that step at ContextIdle runs it after higher-priority dispatcher work,
                // such as rendering the newly selected category.
                securityOptionsControlVM.IsPreventInConnectionFocused = false;

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    securityOptionsControlVM.IsPreventInConnectionFocused = true;
                }));
            });

            // Assigned before the BeginEdit loop, which walks OptionsCategory rather than the
            // local collection.
            OptionsCategory = optionsCategory;

            // Every edit object in the tree begins an edit here; Cancel later rolls these back and
            // Apply ends them.
            foreach (var treeNode in OptionsCategory)
            {
                var control = treeNode.Control;
                if (control != null)
                {
                    var editObject = ((DialogWindowVM)control.DataContext).EditObject;
                    if (editObject != null)
                        editObject.BeginEdit();
                }
                EditChildNodes(treeNode, true);
            }
        }

        public override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            foreach (var node in OptionsCategory)
            {
                node.SetControlOwnerWindowVM(OwnerWindowVM);
            }

            // Selects the node whose control has the requested type, for example
            // SecurityOptionsControl, and falls back to the first root node, General, when nothing
            // matches.
            SelectCategoryNode(m_parameters == null ? null : m_parameters.TypeOfControl, OptionsCategory[0]);
        }

        /// <summary>
        /// Select category node
        /// </summary>
        /// <param name="typeOfControl">Searching control type in controls tree</param>
        /// <param name="defaultNode">If nothing is found, default node will be selected</param>
        private void SelectCategoryNode(Type typeOfControl, TreeNode defaultNode = null)
        {
            TreeNode selectedNode = null;

            // Root nodes are searched in order and the first match wins; GetNodeWithControlType
            // does the lookup inside each node.
            foreach (var node in OptionsCategory)
            {
                var n = node.GetNodeWithControlType(typeOfControl);
                if (n != null)
                {
                    selectedNode = n;
                    break;
                }
            }

            if (selectedNode == null)
            {
                // With no match and no default, the selection is left as it was; the jump command
                // relies on this path because it passes no default.
                if (defaultNode == null)
                    return;

                selectedNode = defaultNode;
            }

            // Selection goes through the node's IsSelected flag rather than by setting
            // SelectedCategory directly.
            selectedNode.IsSelected = true;
        }

        private bool Apply()
        {
            // Only the selected category is validated; the other categories reach EndEditAndSave
            // without this check.
            if (SelectedCategory != null && SelectedCategory.Control != null)
            {
                var editObject = ((DialogWindowVM)SelectedCategory.Control.DataContext).EditObject;
                if (editObject != null)
                {
                    editObject.Validate();

                    if (editObject.HasErrors)
                    {
                        ShowMessageBox(new MessageBoxParameters()
                        {
                            Caption = Title,
                            MessageText = editObject.Error,
                            MessageBoxButton = MessageBoxButton.OK,
                            MessageBoxImage = MessageBoxImage.Hand
                        });

                        // Returning false skips saving the nodes and the configuration, so nothing
                        // is written while the error is shown.
                        return false;
                    }
                }
            }

            foreach (var node in OptionsCategory)
            {
                // Every root node ends its edit and saves, whether or not it was the one validated
                // above.
                node.EndEditAndSave();
            }

            // The configuration is written once, after all nodes have stored their values.
            RaConfig.Instance.Save(true);
            return true;
        }
    }
}
