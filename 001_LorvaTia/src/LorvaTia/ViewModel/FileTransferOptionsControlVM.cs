/*
 * View model for the file transfer options dialog. The constructor loads a FileTransferOptionsVM,
 * wraps it in a DataErrorInfoProxy and begins editing. OK validates the proxy; if there are
 * errors, it shows the proxy's Error text and the dialog stays open. Otherwise OK ends the edit,
 * saves the wrapped options and closes with a true result.
 */
using System.Windows;
using TorbeRo.Shared.DynamicProxies;
using TorbeRo.Shared.WPF;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Options;

namespace LorvaTia.ViewModel
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class FileTransferOptionsControlVM : DialogWindowVM
	{
		public override string Title
		{
			get
			{
				return Resources.OptionsDialog_Title;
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

		public FileTransferOptionsControlVM()
		{
			this.OkButtonCommand = new CustomCommand(parameter =>
			{
				this.EditObject.Validate();
				if (this.EditObject.HasErrors)
				{
					this.ShowMessageBox(new MessageBoxParameters()
					{
						MessageText = this.EditObject.Error,
						Caption = this.Title,
						MessageBoxButton = MessageBoxButton.OK,
						MessageBoxImage = MessageBoxImage.Hand
					});
					return;
				}
				this.EditObject.EndEdit();
				((FileTransferOptionsVM)this.EditObject.ProxiedObject).Save();
				OwnerWindow.DialogResult = true;
				OwnerWindow.Close();
			});
			// This runs after the OK command is built, which works because the command reads
			// EditObject only when it executes.
			var optionsVm = new FileTransferOptionsVM();
			optionsVm.Load();
			this.EditObject = new DataErrorInfoProxy(optionsVm);
			this.EditObject.BeginEdit();
		}
	}
}
