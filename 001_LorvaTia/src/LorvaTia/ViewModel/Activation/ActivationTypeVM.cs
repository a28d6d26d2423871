using System.ComponentModel;

namespace LorvaTia.ViewModel.Activation
{
	/// <summary>The kinds of activation the licence screens offer.</summary>
	public enum ActivationKind
	{
		ByLicenseKey,
		Trial,
		Freeware
	}

	/// <summary>One choice of SelectActivationControl: a kind with its title and description.</summary>
	public class ActivationTypeVM : INotifyPropertyChanged
	{
		private string m_title;
		private string m_description;
		private bool m_checked;
		private bool m_enabled = true;

		public event PropertyChangedEventHandler PropertyChanged;

		public ActivationKind ActivationType { get; set; }

		public string Title { get { return m_title; } set { m_title = value; OnPropertyChanged("Title"); } }
		public string Description { get { return m_description; } set { m_description = value; OnPropertyChanged("Description"); } }
		public bool Checked { get { return m_checked; } set { m_checked = value; OnPropertyChanged("Checked"); } }
		public bool Enabled { get { return m_enabled; } set { m_enabled = value; OnPropertyChanged("Enabled"); } }

		private void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
