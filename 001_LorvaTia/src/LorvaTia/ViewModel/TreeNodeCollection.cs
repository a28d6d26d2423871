/*
 * An observable TreeNode collection for category trees; one constructor starts empty, the other
 * copies a sequence's items in order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorvaTia.ViewModel
{
    using Obfuscation = System.Reflection.ObfuscationAttribute;

	[Obfuscation(Feature = "properties renaming")]
    public class TreeNodeCollection : ObservableCollection<TreeNode>
    {
        public TreeNodeCollection()
        {
        }

        public TreeNodeCollection(IEnumerable<TreeNode> collection)
            : base(collection)
        {
        }
    }
}
