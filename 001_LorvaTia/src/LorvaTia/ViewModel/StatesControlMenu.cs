/*
 * Three named menu states; their declaration order gives them the values 0, 1 and 2.
 */
namespace LorvaTia.ViewModel
{
    using Obfuscation = System.Reflection.ObfuscationAttribute;

	[Obfuscation(Feature = "properties renaming,virtualization,constants renaming")]
    public enum StatesControlMenu
    {
        ControlRemoteComputer,
        AllowRemoteControl,
        Meetings
    }
}
