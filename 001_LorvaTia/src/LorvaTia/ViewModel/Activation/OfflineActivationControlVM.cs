/*
 * Holds the state of the offline activation dialog: a full-screen, resizable window with no title
 * bar and only a Close button. Its category list has two entries, one for sending a request and
 * one for activating, and the first starts selected. ActivationVM holds a BaseActivationControlVM
 * that this class only stores and announces to bindings.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using TorbeRo.Shared.WPF;
using LorvaTia.ViewModel.Options;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel.Activation
{
    [Obfuscation]
    public class OfflineActivationControlVM : DialogWindowVM
    {
        private TreeNodeCollection _optionsCategory;
        /// <summary>
        /// Each assignment replaces the whole collection and raises a change notification, even
        /// when the same instance is assigned again.
        /// </summary>
        public TreeNodeCollection OptionsCategory
        {
            get { return _optionsCategory; }
            set
            {
                _optionsCategory = value;
                OnPropertyChanged("OptionsCategory");
            }
        }

        private BaseActivationControlVM _activationVm;
        public BaseActivationControlVM ActivationVM
        {
            get { return _activationVm; }
            set
            {
                _activationVm = value;
                OnPropertyChanged("ActivationVM");
            }
        }

        public OfflineActivationControlVM()
        {
            ControlMargin = new Thickness(0);
            // Cancel does nothing but close the dialog; the button text is Close.
            CancelButtonCommand = new CustomCommand(p =>
            {
                OnClosed();
            });
			
            var optionsCategory = new TreeNodeCollection();
            // Name is the fixed key of each entry and DisplayName the localized text; the
            // IsSelected flag makes the first entry the initial selection.
            optionsCategory.Add(new TreeNode() { Name = "SendRequest", DisplayName = Resources.strOfflineActivation_SendRequest, IsSelected = true});
            optionsCategory.Add(new TreeNode { Name = "Activate", DisplayName = Resources.strOfflineActivation_Activate });

            OptionsCategory = optionsCategory;
        }

        public override string Title => Resources.strOfflineActivationDialog_Title;
        public override bool IsFullScreen => true;
        public override ResizeMode ResizeMode => ResizeMode.CanResize;
        public override Visibility TitleBarVisibility => Visibility.Collapsed;
        public override Visibility LogoVisibility => Visibility.Visible;
        public override ScrollBarVisibility VerticalScrollBarVisibility => ScrollBarVisibility.Disabled;
        public override Visibility CancelButtonVisibility => Visibility.Visible;
        public override string CancelButtonText => Resources.btnClose_Text;
    }
}
