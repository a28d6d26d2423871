/*
 * Combo box item that pairs a shown label with a language name; two items match when their names
 * are equal.
 */
using System.Reflection;

namespace LorvaTia.ViewModel.Options
{
    [Obfuscation()]
    public class LanguageComboboxItem
    {
        private readonly string m_displayName;
        public string Name;

        public string DisplayName { get { return m_displayName;  }}

        public LanguageComboboxItem(string displayName, string name)
        {
            m_displayName = displayName;
            Name = name;
        }
        /// <summary>
        /// Leaves DisplayName null; Match still works because it compares Name alone.
        /// </summary>
        public LanguageComboboxItem(string name)
        {
             Name = name;
        }

        public bool Match(LanguageComboboxItem languageComboboxItem)
        {
            return Name == languageComboboxItem.Name;
        }
    }
}
