using System.Reflection;

namespace GalroLio.CorpServices.Installation
{
    /// <summary>
    /// Контейнер, для параметров переданный команде удаленного обновления/установки новой версии программы
    /// </summary>
    [Obfuscation]
    public class InstallAppParameters
    {
        /// <summary>
        /// String values stay null unless the install or update command sets them.
        /// </summary>
        public string LinkToSetup { get; set; } 
        public bool AllowRestart { get; set; }
		public string CLIParameters { get; set; } 
    }
}
