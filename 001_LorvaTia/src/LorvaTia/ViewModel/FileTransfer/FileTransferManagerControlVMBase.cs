namespace LorvaTia.ViewModel.FileTransfer
{
	/// <summary>What the transfer manager windows ask of their owner.</summary>
	public interface IFileTransferManagerEventsHandler
	{
		/// <summary>Sends files picked in a plain dialog over the given window.</summary>
		void SendWithSimpleDialog(DialogWindowVM owner);
	}

	/// <summary>The base of the transfer manager windows (full and mini).</summary>
	public abstract class FileTransferManagerControlVMBase : DialogWindowVM
	{
		public IFileTransferManagerEventsHandler EventsHandler { get; set; }
	}
}
