/*
 * An ObservableCollection of TreeNode with no added behaviour; the second constructor copies a
 * given sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorvaTia.ViewModel.Options
{
	[System.Reflection.Obfuscation]
	public class TreeNodeCollection : ObservableCollection<TreeNode>
	{
		public TreeNodeCollection() {}

		public TreeNodeCollection(IEnumerable<TreeNode> collection)
			: base(collection) {}
	}
}
