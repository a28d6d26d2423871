/*
 * Drives a four-bar signal meter from one integer level, where the starting value of -1 hides the
 * meter.
 */
using System.Reflection;
using System.ComponentModel;

namespace LorvaTia.ViewModel {
	[Obfuscation]
	public class SignalMeterControlVM : INotifyPropertyChanged {
		private int m_level = -1;

		public int Level {
			get { return m_level; }
			// The setter notifies only the five derived properties. For example, Level 2 makes
			// Level1, Level2 and IsVisible true and Level3 and Level4 false. Level 0 shows the
			// meter with no bar lit.
			set { 
				m_level = value;
				OnPropertyChanged("Level1");
				OnPropertyChanged("Level2");
				OnPropertyChanged("Level3");
				OnPropertyChanged("Level4");
				OnPropertyChanged("IsVisible");
			}
		}

		public bool Level1 {
			get { return m_level >= 1; }
		}

		public bool Level2 {
			get { return m_level >= 2; }
		}
		public bool Level3 {
			get { return m_level >= 3; }
		}
		public bool Level4 {
			get { return m_level >= 4; }
		}

		public bool IsVisible {
			get { return m_level >= 0; }
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
