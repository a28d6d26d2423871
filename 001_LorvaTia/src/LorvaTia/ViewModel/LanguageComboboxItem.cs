/*
 * Pairs a language's display text with its culture name for the language combo box.
 */
using System;

namespace LorvaTia.ViewModel
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    public class LanguageComboboxItem
    {
        readonly string m_displayName;

        public string Name;

        public String DisplayName
        {
            get
            {
                return m_displayName;
            }
        }

        public LanguageComboboxItem(string displayName, string name)
        {
            m_displayName = displayName;
            Name = name;
        }

        public LanguageComboboxItem(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Compares only Name, using ordinal case-sensitive string equality. An item built with the
        /// one-argument constructor has a null DisplayName but still matches a full item with the
        /// same culture name.
        /// </summary>
        public bool Match(LanguageComboboxItem languageComboboxItem)
        {
            return Name == languageComboboxItem.Name;
        }

    }
}
