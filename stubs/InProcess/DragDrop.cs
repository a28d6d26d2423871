// Stand-in for the shell's drag data object with a preview image (LorvaTia.Utils.DataObjectHelper over
// SHCreateDataObject and IDragSourceHelper). No shell here: no shell data object is made, so the caller
// drags a plain file list.
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;

namespace LorvaTia.Utils
{
    public static class DataObjectHelper
    {
        /// <summary>A shell data object for the file; none without the shell.</summary>
        public static IDataObject GetFileDataObject(string file)
        {
            return null;
        }

        /// <summary>Sets the drag preview image of a shell data object.</summary>
        public static void AddPreviewImage(IDataObject dataObject, Bitmap image)
        {
        }
    }
}
