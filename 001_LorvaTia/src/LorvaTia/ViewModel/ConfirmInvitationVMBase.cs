/*
 * Base view model for invitation confirmation dialogs. Assigning SystemInfo derives
 * ComputerUserName, which rebuilds the title from a formatted resource string and notifies
 * bindings of both. The dialog shows a bottom panel with OK and Cancel buttons, and OK gives the
 * owner window a true result, then closes it.
 */
namespace LorvaTia.ViewModel
{
    using TorbeRo.Shared.WPF;
    using GalroLio.Common;
    using System.Reflection;
    using System.Windows;
    using LorvaTia.Properties;

    [Obfuscation]
    public class ConfirmInvitationVMBase : DialogWindowVM
    {
        private RaSystemInfo m_systemInfo;
        private string m_computerUserName;
        private string m_title;

        public RaSystemInfo SystemInfo
        {
            get { return m_systemInfo; }
            set
            {
                m_systemInfo = value;
                // SystemInfo raises no notification itself; only the derived name and title do.
                ComputerUserName = m_systemInfo.GetComputerAndUserName();
            }
        }

        public string ComputerUserName
        {
            get { return m_computerUserName; }
            set
            {
                m_computerUserName = value;
                // Title has no setter, so its backing field is refreshed here before Title is
                // announced.
                m_title = string.Format(Resources.strInvitationFrom, m_computerUserName);
                OnPropertyChanged("ComputerUserName");
                OnPropertyChanged("Title");
            }
        }
        public override string Title { get { return m_title; } }
        public override Visibility BottomPanelVisibility { get { return Visibility.Visible; } }
        public override Visibility OkButtonVisibility { get { return Visibility.Visible; } }
        public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }

        public ConfirmInvitationVMBase()
        {
            OkButtonCommand = new CustomCommand((parameter) =>
            {
                // OwnerWindow must already be assigned when OK is pressed, since the command reads
                // it directly.
                OwnerWindow.DialogResult = true;
                OwnerWindow.Close();
            });
        }
    }
}
