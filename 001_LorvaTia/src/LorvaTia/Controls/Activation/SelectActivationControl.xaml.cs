/*
 * Code-behind for choosing an activation type. When the control loads, and each time it becomes
 * enabled again, keyboard focus moves to the radio button of the checked activation type in the
 * view model's ActivationTypes list. The lookup is queued at idle priority, so the item containers
 * have been generated by the time it runs.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using LorvaTia.ViewModel.Activation;

namespace LorvaTia.Controls.Activation
{
    /// <summary>
    /// Interaction logic for SelectActivationControl.xaml
    /// </summary>
    [Obfuscation]
    public partial class SelectActivationControl : UserControl
    {
        #region Properties

        public SelectActivationControlVM ViewModel => DataContext as SelectActivationControlVM;

        #endregion

        #region Constructors

        public SelectActivationControl()
        {
            InitializeComponent();
        }


        #endregion

        #region Methods

        private void SetFocusToCheckedActivationType()
        {
            // Each lookup step returns quietly when it finds nothing: no checked activation type,
            // no generated container for that item yet, or no radio button inside the container.
            // In any of these cases focus stays where it is.
            Action operation = () =>
            {
                var checkedActivationType = ViewModel.ActivationTypes.FirstOrDefault(i => i.Checked);
                if (checkedActivationType == null) return;

                // ContainerFromItem returns null until the items control has generated its visual
                // containers, which is why this runs at ApplicationIdle priority rather than
                // immediately.
                var container = activationItems.ItemContainerGenerator.ContainerFromItem(checkedActivationType) as UIElement;
                if (container == null) return;

                var radioButton = WpfInterop.FindDescendant<RadioButton>(container);
                if (radioButton == null) return;

                radioButton.Focus();
            };

            Dispatcher.BeginInvoke(operation, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void SelectActivationControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            SetFocusToCheckedActivationType();
        }

        private void SelectActivationControl_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to enabled moves focus; the change to disabled is ignored.
            if (IsEnabled)
            {
                SetFocusToCheckedActivationType();
            }
        }

        #endregion
    }
}
