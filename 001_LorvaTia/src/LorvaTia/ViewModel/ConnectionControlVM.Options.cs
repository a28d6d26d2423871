using LorvaTia.Controls;
using LorvaTia.Controls.Options;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	public partial class ConnectionControlVM
	{
		private CustomCommand m_optionsCommand;

		/// <summary>Opens the options dialog (its page tree; OK saves every page) in its own window over the home window.</summary>
		public CustomCommand OptionsCommand
		{
			get
			{
				return m_optionsCommand ?? (m_optionsCommand = new CustomCommand(p =>
				{
					var control = new OptionsControl();
					((OptionsDialogVM)control.DataContext).SetParameters(new OptionsDialogParameters { IsConfigurationDialog = true, TypeOfControl = p as System.Type, ConnectionControl = this });
					new BaseDialog { Owner = System.Windows.Application.Current.MainWindow, UserControl = control }.ShowDialog();
				}));
			}
		}
	}
}
