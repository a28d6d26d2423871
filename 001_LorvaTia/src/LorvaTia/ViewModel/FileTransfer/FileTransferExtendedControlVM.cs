using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using GalroLio.FileTransfer;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.FileTransfer
{
	/// <summary>
	/// The two-pane transfer dialog of a session: this machine's folder and the partner's, a button
	/// per pane to copy its selected item into the other pane's folder, the files under way, and the
	/// upload (local) and download (remote) progress with their cancel.
	/// </summary>
	public class FileTransferExtendedControlVM : DialogWindowVM
	{
		private FileTransferUiClient m_ui;

		public FileTransferExtendedControlVM()
		{
			LocalPane = new FileSystemPaneVM(this, false);
			RemotePane = new FileSystemPaneVM(this, true);
			LocalStatsVm = new TransferStatsVM(() => m_ui.CancelAll(true));
			RemoteStatsVm = new TransferStatsVM(() => m_ui.CancelAll(false));
			HideInactiveCommand = new CustomCommand(parameter => m_ui.HideInactive());
		}

		public override string Title { get { return Properties.Resources.strFileTransferManagerDialog_Title; } }
		public override ResizeMode ResizeMode { get { return ResizeMode.CanResize; } }
		public override Visibility MinimizeButtonVisibility { get { return Visibility.Visible; } }

		public FileSystemPaneVM LocalPane { get; private set; }
		public FileSystemPaneVM RemotePane { get; private set; }
		/// <summary>Upload: files going to the partner.</summary>
		public TransferStatsVM LocalStatsVm { get; private set; }
		/// <summary>Download: files coming from the partner.</summary>
		public TransferStatsVM RemoteStatsVm { get; private set; }
		public TransferFileItemCollection Items { get; private set; }
		public ICommand HideInactiveCommand { get; private set; }

		internal FileTransferUiClient Ui { get { return m_ui; } }

		public void Init(object viewerWindowWrapper, TransferFileItemCollection items, FileTransferUiClient ui, string remoteDirectory, string localDirectory)
		{
			m_ui = ui;
			Items = items;
			OnPropertyChanged("Items");
			LocalPane.Open(localDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			RemotePane.Open(remoteDirectory ?? string.Empty);
		}

		public void GetLastDirectories(out string remoteDirectory, out string localDirectory)
		{
			remoteDirectory = RemotePane.Directory;
			localDirectory = LocalPane.Directory;
		}

		public void OnDirectoryList(bool isRemote, string directoryName, Guid knownFolderId, FileTransferEnums.ErrorCode errorCode, string errorDescription, List<FileSystemItem> fileSystemItems)
		{
			(isRemote ? RemotePane : LocalPane).OnDirectoryList(directoryName, errorCode, errorDescription, fileSystemItems);
		}

		/// <summary>Progress changed; a finished file shows in the folder it went to.</summary>
		public void OnItemsChange(TransferFileItem changedItem)
		{
			LocalStatsVm.Update(m_ui.SendIsInProgress, m_ui.SendProgress);
			RemoteStatsVm.Update(m_ui.ReceiveIsInProgress, m_ui.ReceiveProgress);
			if (changedItem != null && changedItem.State == FileTransferEnums.ItemState.Created)
				(changedItem.IsIncoming ? LocalPane : RemotePane).Refresh();
		}

		internal FileSystemPaneVM OtherPane(FileSystemPaneVM pane) { return pane == LocalPane ? RemotePane : LocalPane; }
	}

	/// <summary>Percent done of the files going one way, and its cancel.</summary>
	public class TransferStatsVM : System.ComponentModel.INotifyPropertyChanged
	{
		private bool m_isInProgress;
		private int m_progress;

		public TransferStatsVM(Action cancel)
		{
			CancelCommand = new CustomCommand(parameter => cancel());
		}

		public ICommand CancelCommand { get; private set; }
		public bool IsInProgress { get { return m_isInProgress; } }
		public int Progress { get { return m_progress; } }

		public void Update(bool isInProgress, int progress)
		{
			m_isInProgress = isInProgress;
			m_progress = progress;
			OnPropertyChanged("IsInProgress");
			OnPropertyChanged("Progress");
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
		}
	}

	/// <summary>One pane: a folder of this machine or of the partner (an empty folder lists the drives).</summary>
	public class FileSystemPaneVM : System.ComponentModel.INotifyPropertyChanged
	{
		private readonly FileTransferExtendedControlVM m_owner;
		private string m_directory = string.Empty;
		private string m_errorText;

		public FileSystemPaneVM(FileTransferExtendedControlVM owner, bool isRemote)
		{
			m_owner = owner;
			IsRemote = isRemote;
			Items = new FileSystemItemCollection();
			RefreshCommand = new CustomCommand(parameter => Refresh());
			OpenCommand = new CustomCommand(parameter => { if (SelectedItem != null && SelectedItem.IsDirectory) Open(SelectedItem.Path); });
			UpCommand = new CustomCommand(parameter => Open(string.IsNullOrEmpty(Directory) ? string.Empty : Path.GetDirectoryName(Directory.TrimEnd(Path.DirectorySeparatorChar)) ?? string.Empty));
			TransferCommand = new CustomCommand(parameter => Transfer());
		}

		public bool IsRemote { get; private set; }
		public string Caption { get { return IsRemote ? "Partner" : "This computer"; } }
		public string TransferText { get { return IsRemote ? "<< Receive" : "Send >>"; } }
		public string Directory { get { return m_directory; } set { m_directory = value; OnPropertyChanged("Directory"); } }
		public string ErrorText { get { return m_errorText; } private set { m_errorText = value; OnPropertyChanged("ErrorText"); } }
		public FileSystemItemCollection Items { get; private set; }
		public FileSystemItem SelectedItem { get; set; }
		public ICommand RefreshCommand { get; private set; }
		public ICommand OpenCommand { get; private set; }
		public ICommand UpCommand { get; private set; }
		public ICommand TransferCommand { get; private set; }

		public void Open(string directory)
		{
			Directory = directory;
			Refresh();
		}

		public void Refresh()
		{
			m_owner.Ui.ListDirectory(IsRemote, new DirectoryRequest { DirectoryName = Directory });
		}

		public void OnDirectoryList(string directoryName, FileTransferEnums.ErrorCode errorCode, string errorDescription, List<FileSystemItem> items)
		{
			ErrorText = errorCode == FileTransferEnums.ErrorCode.None ? null : errorDescription;
			if (errorCode != FileTransferEnums.ErrorCode.None || directoryName != Directory)
				return;
			Items.Clear();
			foreach (var item in items)
				Items.Add(item);
		}

		/// <summary>Copies the selected item into the other pane's folder (a receive for the partner's pane).</summary>
		private void Transfer()
		{
			var target = m_owner.OtherPane(this);
			if (SelectedItem == null || string.IsNullOrEmpty(target.Directory))
				return;
			var request = new FileSystemItemsRequest { Type = FileSystemItemsRequest.RequestType.SendItems, DstDirectory = target.Directory };
			request.Items.Add(SelectedItem.Path);
			string error;
			m_owner.Ui.ProcessFileTransferRequest(IsRemote, request, out error);
			ErrorText = error;
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
		}
	}
}
