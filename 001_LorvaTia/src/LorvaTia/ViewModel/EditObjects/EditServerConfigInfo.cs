using GalroLio.Common;
using TorbeRo.Shared.DynamicProxies;

namespace LorvaTia.ViewModel.EditObjects
{
	/// <summary>The editable copy of a contact (Id, ContactName, ComputerName, Comment) behind ContactNode.EditObject.</summary>
	public class EditServerConfigInfo : DataErrorInfoProxy
	{
		public EditServerConfigInfo(RaClientAddressBookItem item) : base(item)
		{
		}
	}
}
