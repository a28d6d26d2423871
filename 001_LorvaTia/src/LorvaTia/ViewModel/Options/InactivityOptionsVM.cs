using System.ComponentModel;
using System.Linq;
using GalroLio.Common;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>"Disconnect unattended access when inactive" of the security page: on/off, interval and unit.</summary>
	public class InactivityOptionsVM : INotifyPropertyChanged
	{
		private bool m_controlEnabled, m_isSet;
		private string m_interval;
		private LifeTimeItem m_unit;

		public event PropertyChangedEventHandler PropertyChanged;

		private void Changed(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }

		/// <summary>The control can be used (only while unattended access is on).</summary>
		public bool ControlEnabled { get { return m_controlEnabled; } set { m_controlEnabled = value; Changed("ControlEnabled"); } }
		public bool IsSet { get { return m_isSet; } set { m_isSet = value; Changed("IsSet"); } }
		public string Interval { get { return m_interval; } set { m_interval = value; Changed("Interval"); } }
		public LifeTimeItem Unit { get { return m_unit; } set { m_unit = value; Changed("Unit"); } }
		public LifeTimesCollection Units { get { return OptionsVM.Instance.LifeTimesCollection; } }

		public void Load()
		{
			var server = RaConfig.Instance.ServerConfig;
			IsSet = server.DisconnectIfInactive;
			int minutes = server.DisconnectIfInactiveMinutes;
			Unit = Units.First(u => u.TimeUnit == (minutes % 60 == 0 ? TimeUnits.TimeUnitsEnum.Hours : TimeUnits.TimeUnitsEnum.Minutes));
			Interval = (Unit.TimeUnit == TimeUnits.TimeUnitsEnum.Hours ? minutes / 60 : minutes).ToString();
		}

		public void Save()
		{
			int value;
			var server = RaConfig.Instance.ServerConfig;
			server.DisconnectIfInactive = IsSet;
			if (int.TryParse(Interval, out value) && value > 0)
				server.DisconnectIfInactiveMinutes = value * (Unit.TimeUnit == TimeUnits.TimeUnitsEnum.Days ? 1440 : Unit.TimeUnit == TimeUnits.TimeUnitsEnum.Hours ? 60 : 1);
		}
	}
}
