/*
 * Options dialog for file transfer settings. The constructor loads the current settings into a
 * FileTransferOptionsVM, wraps it in a DataErrorInfoProxy and begins an edit. OK validates the
 * proxy and shows any errors in a message box while keeping the dialog open. Otherwise OK ends the
 * edit, saves to config and closes with DialogResult true.
 */
using System.Reflection;
using System.Windows;
using TorbeRo.Shared.WPF;
using LorvaTia.Properties;
using LorvaTia.View.Options;

namespace LorvaTia.ViewModel.Options
{
	[Obfuscation]
	public class FileTransferOptionsControlVM : DialogWindowVM
	{
		#region Properties

		public override string Title
		{
			get { return Resources.OptionsDialog_Title; }
		}

		public override Visibility BottomPanelVisibility
		{
			get { return Visibility.Visible; }
		}

		public override Visibility OkButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		public override Visibility CancelButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		#endregion

		#region Constructors

		public FileTransferOptionsControlVM()
		{
			// The command parameter is ignored.
			OkButtonCommand = new CustomCommand(parameter => OnOkCommand());

			var fileTransferObject = new FileTransferOptionsVM();
			// Load runs before wrapping so the edit starts from the configured directory.
			fileTransferObject.Load();

			EditObject = new TorbeRo.Shared.DynamicProxies.DataErrorInfoProxy(fileTransferObject);
			EditObject.BeginEdit();
		}

		#endregion

		#region Command Handlers

		private void OnOkCommand()
		{
			EditObject.Validate();
			// On errors nothing is saved and the dialog stays open for correction.
			if (EditObject.HasErrors)
			{
				ShowMessageBox(new MessageBoxParameters
				{
					MessageText = EditObject.Error,
					Caption = Title,
					MessageBoxButton = MessageBoxButton.OK,
					MessageBoxImage = MessageBoxImage.Error
				});
				return;
			}

			// Save reads the proxied object, so EndEdit runs first to settle the edit.
			EditObject.EndEdit();
			((FileTransferOptionsVM)EditObject.ProxiedObject).Save();
			OwnerWindow.DialogResult = true;
			OwnerWindow.Close();
		}

		#endregion
	}
}
