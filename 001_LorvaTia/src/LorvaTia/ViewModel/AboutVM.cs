/*
 * Adds IsStandalone to the About view model: true when the configuration is not managed.
 */
namespace LorvaTia.ViewModel
{
    using System.Reflection;

    [Obfuscation]
    public class AboutVM : AboutVMBase
    {
        public bool IsStandalone => !GalroLio.Common.GalroLioConfig.IsManaged;

        public AboutVM()
        {
        }
    }
}
