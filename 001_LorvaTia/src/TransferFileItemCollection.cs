/*
 * Observable collection of file transfer items, with no members of its own.
 */
using GalroLio.FileTransfer;

public class TransferFileItemCollection : System.Collections.ObjectModel.ObservableCollection<TransferFileItem>
{
}
