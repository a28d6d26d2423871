using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalroLio.FileTransfer;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.FileTransfer
{
	/// <summary>The progress dialog of files a partner pastes here: the files, the percent done, Cancel.</summary>
	public class FileTransferProgressControlVM : DialogWindowVM
	{
		private int m_progress;
		private string m_fileNames;

		public event Action CancelTransfer;

		public FileTransferProgressControlVM()
		{
			CancelButtonCommand = new CustomCommand(parameter =>
			{
				var handler = CancelTransfer;
				if (handler != null)
					handler();
			});
		}

		public override string Title { get { return Properties.Resources.strFileTransferManagerMiniDialog_Title; } }
		public override Visibility CancelButtonVisibility { get { return Visibility.Visible; } }

		public bool Initialized { get; private set; }

		public int Progress { get { return m_progress; } private set { m_progress = value; OnPropertyChanged("Progress"); } }
		public string FileNames { get { return m_fileNames; } private set { m_fileNames = value; OnPropertyChanged("FileNames"); } }

		public void Init(TransferTask transferTask)
		{
			Initialized = true;
			Update(transferTask);
		}

		public void Update(TransferTask transferTask)
		{
			Progress = transferTask.Progress;
			FileNames = string.Join(", ", transferTask.TransferFileItems.Select(item => item.Name));
		}
	}
}
