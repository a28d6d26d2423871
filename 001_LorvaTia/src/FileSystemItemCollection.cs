/*
 * Gives FileSystemItem objects an observable collection type, adding no members.
 */
using GalroLio.FileTransfer;
using System.Collections.ObjectModel;

public  class FileSystemItemCollection: ObservableCollection<FileSystemItem>
{
}
