using System.ComponentModel;
using GalroLio.Common;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>Data of the Miscellaneous options page: the port the direct LAN connection listens on.</summary>
	public class MiscellaneousOptionsVM : INotifyPropertyChanged, IProxySettings
	{
		private string m_dcLanListeningPort;

		public event PropertyChangedEventHandler PropertyChanged;

		[IntegerRange(1, 65535, ErrorMessageResourceType = typeof(Resources), ErrorMessageResourceName = "strErrorPortRange")]
		public string DcLanListeningPort
		{
			get { return m_dcLanListeningPort; }
			set { m_dcLanListeningPort = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DcLanListeningPort")); }
		}

		public void Load()
		{
			DcLanListeningPort = RaConfig.Instance.NetworkConfig.DcLanListeningPort.ToString();
		}

		public void Save()
		{
			int port;
			if (int.TryParse(DcLanListeningPort, out port))
				RaConfig.Instance.NetworkConfig.DcLanListeningPort = port;
		}
	}
}
