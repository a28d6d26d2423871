using System.ComponentModel;
using GalroLio.Common;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>Data of the management-console options: how many items the console lists (EditConsoleOptions checks it is above 0).</summary>
	public class ConsoleOptionsVM : INotifyPropertyChanged, IProxySettings
	{
		private string m_maxItemsStringValue;

		public event PropertyChangedEventHandler PropertyChanged;

		public string MaxItemsStringValue
		{
			get { return m_maxItemsStringValue; }
			set { m_maxItemsStringValue = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaxItemsStringValue")); }
		}

		public void Load()
		{
			MaxItemsStringValue = RaConfig.Instance.ClientConfig.ConsoleMaxItems.ToString();
		}

		public void Save()
		{
			int value;
			if (int.TryParse(MaxItemsStringValue, out value) && value > 0)
				RaConfig.Instance.ClientConfig.ConsoleMaxItems = value;
		}
	}
}
