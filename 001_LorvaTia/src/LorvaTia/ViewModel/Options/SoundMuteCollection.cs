/*
 * Defines a bindable list of sound mute choices, where each item pairs a display name and an image
 * key with a flag for whether sound is enabled.
 */
using System.Collections.ObjectModel;
using LorvaTia;

namespace LorvaTia.ViewModel.Options
{
	[System.Reflection.Obfuscation]
	public class SoundMuteCollection : ObservableCollection<SoundMuteItem>
	{
	}

	[System.Reflection.Obfuscation]
	public class SoundMuteItem
	{
		readonly string m_displayName;
		readonly string m_imageName;
		readonly bool m_isSoundEnabled;

		public bool IsSoundEnabled
		{
			get { return m_isSoundEnabled; }
		}

		public object Image
		{
			// The key lookup runs on every read of Image, not once in the constructor.
			get { return BaseDialog.ResourceDictionary[m_imageName]; }
		}

		public SoundMuteItem(string displayName, string imageName, bool soundEnabled)
		{
			m_displayName = displayName;
			m_imageName = imageName;
			m_isSoundEnabled = soundEnabled;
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
