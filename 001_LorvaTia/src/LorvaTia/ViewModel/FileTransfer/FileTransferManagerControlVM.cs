/*
 * View model for the full, resizable and dockable file transfer manager window with a minimize
 * button. Send hands the dialog view model given as the command parameter to EventsHandler, and
 * does nothing when no handler is attached. OpenDownloadsFolder asks the shared file transfer
 * config to open the destination base directory.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalroLio.Common;

namespace LorvaTia.ViewModel.FileTransfer
{
	[Obfuscation]
	public class FileTransferManagerControlVM : FileTransferManagerControlVMBase
	{
		#region Public properties

		public override string WindowConfigName
		{
			get { return "FileTransferWindow"; }
		}

		public override ResizeMode ResizeMode {
			get { return ResizeMode.CanResize; }
		}

		public override bool SaveWindowLocation
		{
			get { return true; }
		}

		public override string Title
		{
			get { return Properties.Resources.strFileTransferManagerDialog_Title; }
		}

		public override Visibility MinimizeButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		public override bool AllowDocking
		{
			get { return true; }
		}

		public ICommand SendCommand { get; protected set; }
		public ICommand ShowJournal { get; protected set; }
		public ICommand OpenDownloadsFolderCommand { get; protected set; }

		#endregion

		#region Constructors

		public FileTransferManagerControlVM()
		{
			ControlMargin = new Thickness(0);
			// The Send command parameter must be a DialogWindowVM, because Send casts it without
			// checking its type.
			SendCommand = new TorbeRo.Shared.WPF.CustomCommand(Send);
			OpenDownloadsFolderCommand = new TorbeRo.Shared.WPF.CustomCommand(OpenDownloadsFolder);
		}

		#endregion

		#region Command handlers

		private void Send(object dataContext)
		{
			// Without an events handler the command is a no-op rather than an error.
			if (EventsHandler == null)
			{
				return;
			}
			EventsHandler.SendWithSimpleDialog((DialogWindowVM) dataContext);
		}

		private void OpenDownloadsFolder(object emptyObject)
		{
			// The command parameter is ignored. OwnerWindow must be set before this runs, since
			// its Topmost flag is read and passed to the config call.
			RaConfig.Instance.FileTransferConfig.OpenDstBaseDirectory(OwnerWindow.Topmost);
		}

		#endregion
	}
}
