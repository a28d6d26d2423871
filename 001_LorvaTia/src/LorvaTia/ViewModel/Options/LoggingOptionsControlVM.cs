using System.ComponentModel;
using System.Linq;
using GalroLio.Common;
using TorbeRo.Base;
using TorbeRo.Shared.DynamicProxies;

namespace LorvaTia.ViewModel.Options
{
	/// <summary>The Logging page of the options dialog; the dialog begins, ends and saves its edit.</summary>
	public class LoggingOptionsControlVM : OptionsPageVM
	{
		public LoggingOptionsControlVM()
		{
			var options = new LoggingOptionsVM();
			options.Load();
			EditObject = new DataErrorInfoProxy(options);
		}
	}

	/// <summary>Data of the Logging page: the log level (saved to the configuration and applied at once).</summary>
	public class LoggingOptionsVM : INotifyPropertyChanged, IProxySettings
	{
		private LogLevelItem m_loggingLevel;

		public event PropertyChangedEventHandler PropertyChanged;

		public LogLevelItem LoggingLevel
		{
			get { return m_loggingLevel; }
			set { m_loggingLevel = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LoggingLevel")); }
		}

		public void Load()
		{
			LoggingLevel = OptionsVM.Instance.LogLevelsCollection.First(a => a.LoggingLevel == RaConfig.Instance.LoggerConfig.LoggingLevel);
		}

		public void Save()
		{
			RaConfig.Instance.LoggerConfig.LoggingLevel = TordaFenLogger.LoggingLevel = LoggingLevel.LoggingLevel;
		}
	}
}
