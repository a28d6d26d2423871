/*
 * Password prompt dialog. Password raises a change notification on every set. OK sets the owner
 * window's DialogResult to true and closes it, without checking the entered value.
 */
using System.Windows;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class EnterPasswordControlVM : DialogWindowVM
	{
		private string m_password;
		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				m_password = value; 
				OnPropertyChanged("Password");
			}
		}

		public override string Title
		{
			get
			{
				return "Enter Password";
			}
		}

		public override Visibility BottomPanelVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		public override Visibility OkButtonVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		public override Visibility CancelButtonVisibility
		{
			get
			{
				return Visibility.Visible;
			}
		}

		public EnterPasswordControlVM()
		{
			// OwnerWindow is read only when OK is executed, so it must be set by then.
			OkButtonCommand = new CustomCommand(parameter =>
			{
				OwnerWindow.DialogResult = true;
				OwnerWindow.Close();
			});
		}
	}
}
