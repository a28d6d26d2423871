// Stands in for the maker's dynamic-invoke P/Invoke helpers (GalroLio.CommonHelpers.Dinvoke), which
// the chat view model imports; it calls none of them, so the namespace holds only this marker.
namespace GalroLio.CommonHelpers.Dinvoke
{
    public static class DynamicInvoke
    {
    }
}
