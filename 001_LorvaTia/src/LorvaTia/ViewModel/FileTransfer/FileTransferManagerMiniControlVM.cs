/*
 * Compact variant of the file transfer manager view model that keeps the base behaviour but shows
 * a cancel button and its own title.
 */
using System.Reflection;
using System.Windows;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel.FileTransfer
{
	[Obfuscation]
	public class FileTransferManagerMiniControlVM : FileTransferManagerControlVMBase
	{
		public override Visibility CancelButtonVisibility { get { return Visibility.Visible;} }

		public override string Title { get { return  Resources.strFileTransferManagerMiniDialog_Title;} }
	}
}
