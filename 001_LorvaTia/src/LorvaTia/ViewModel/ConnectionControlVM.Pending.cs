using System.ComponentModel;

namespace LorvaTia.ViewModel
{
	/// <summary>
	/// PLACEHOLDER of issue 8's part of ConnectionControlVM (the home view model), only so that this
	/// branch builds: the lead deletes this file at merge. Issue 8's part has these members.
	/// </summary>
	public partial class ConnectionControlVM : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public bool ConnectToRemoteServer()
		{
			return false;
		}
	}
}
