/*
 * Defines a bindable list of access level choices, where each item shows its display name as text
 * and fetches its image by key from a shared resource dictionary.
 */
using System.Collections.ObjectModel;
using LorvaTia;

namespace LorvaTia.ViewModel.Options
{
	[System.Reflection.Obfuscation]
	public class AccessLevelsCollection : ObservableCollection<AccessLevelItem>
	{
	}

	[System.Reflection.Obfuscation]
	public class AccessLevelItem
	{
		readonly string m_displayName;
		readonly string m_imageName;
		readonly bool m_isFullControl;

		public bool IsFullControl
		{
			get { return m_isFullControl; }
		}

		public object Image
		{
			// The key lookup runs on every read of Image, not once in the constructor.
			get { return BaseDialog.ResourceDictionary[m_imageName]; }
		}

		public AccessLevelItem(string displayName, string imageName, bool isFullControl)
		{
			m_displayName = displayName;
			m_imageName = imageName;
			m_isFullControl = isFullControl;
		}

		/// <summary>
		/// Controls that show the item as text list it by this display name.
		/// </summary>
		public override string ToString()
		{
			return m_displayName;
		}
	}
}
