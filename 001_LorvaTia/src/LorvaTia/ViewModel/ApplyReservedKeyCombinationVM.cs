/*
 * Lets the user choose how reserved key combinations are applied. The dialog preselects the option
 * that matches the current configuration. On OK it writes the chosen mode to the configuration,
 * saves it and closes.
 */
using System.Linq;
using System.Reflection;
using TorbeRo.Shared.WPF;
using GalroLio.Common;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class ApplyReservedKeyCombinationVM : DialogWindowVM
    {
        private string m_keyCombination;
        public string KeyCombination { get { return m_keyCombination; } set { m_keyCombination = value; OnPropertyChanged("KeyCombination"); } }
        public override System.Windows.Visibility BottomPanelVisibility => System.Windows.Visibility.Visible;

        public override System.Windows.Visibility OkButtonVisibility => System.Windows.Visibility.Visible;

        private ApplyRkcModeItem m_applyRkcMode;
        public ApplyRkcModeItem ApplyRkcMode { get { return m_applyRkcMode; } set { m_applyRkcMode = value; OnPropertyChanged("ApplyRkcMode"); } }

        public ApplyReservedKeyCombinationVM()
        {
            // First throws InvalidOperationException when no item has the configured mode, so
            // ApplyRkcModesCollection must contain every mode the configuration can hold.
            ApplyRkcMode = OptionsVM.Instance.ApplyRkcModesCollection.First(a => a.Mode == RaConfig.Instance.ClientConfig.ApplyReservedKeyCombinationsMode);
            OkButtonCommand = new CustomCommand(
                parameter =>
                {
                    // The mode is saved before the window closes. With an owner window, that
                    // window gets the result and is closed; otherwise OnClosed handles closing.
                    DialogResult = true;
                    RaConfig.Instance.ClientConfig.ApplyReservedKeyCombinationsMode = ApplyRkcMode.Mode;
                    RaConfig.Instance.Save();
                    if (OwnerWindow == null)
                    {
                        OnClosed();
                    }
                    else
                    {
                        OwnerWindow.DialogResult = true;
                        OwnerWindow.Close();
                    }
                });
        }
    }
}
