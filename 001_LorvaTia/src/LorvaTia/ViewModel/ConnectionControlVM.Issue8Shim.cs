// TEMPORARY, for branch issue13 only: stands for the members of issue 8's ConnectionControlVM
// (ViewModel/ConnectionControlVM.cs) that ConnectionControlVM.Invitations.cs and the invitation view
// models call, so that this branch builds alone. DELETE THIS FILE AT THE MERGE with issue 8.
using System.Windows;

namespace LorvaTia.ViewModel
{
	public partial class ConnectionControlVM : DialogWindowVM
	{
		public static ConnectionControlVM Instance { get; private set; }

		public bool ConnectTo(string remoteServerId, Window ownerWindow) { return false; }
	}
}
