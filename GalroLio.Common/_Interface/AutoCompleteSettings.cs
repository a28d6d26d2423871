namespace GalroLio.Common._Interface
{
    /// <summary>Whether the update dialog finishes by itself (installs a newer version, else closes) and after how long.</summary>
    public class AutoCompleteSettings
    {
        public bool isEnabled;
        public int milliseconds;

        /// <summary>Off; 30 seconds when turned on.</summary>
        public static AutoCompleteSettings Default() => new AutoCompleteSettings { isEnabled = false, milliseconds = 30000 };
    }
}
