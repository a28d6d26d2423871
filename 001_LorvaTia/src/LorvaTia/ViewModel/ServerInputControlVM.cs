/*
 * Holds bound flags for a dialog about a black screen, input locking and saving that choice, each
 * raising change notification. OK and Cancel both route through CloseCommand, which records the
 * result before closing.
 */
using System.Reflection;
using System.Windows;
using TorbeRo.Shared.WPF;


namespace LorvaTia.ViewModel {
	[Obfuscation]
	public class ServerInputControlVM : DialogWindowVM {
		private bool m_blackScreenEnabled;
		private bool m_blackScreen;
		private bool m_lockInput;
		private bool m_saveEnabled;
		/// <summary>
		/// Save starts true, while SaveEnabled starts false.
		/// </summary>
		private bool m_save = true;

		public bool BlackScreenEnabled {
			get { return m_blackScreenEnabled; }
			set {
				m_blackScreenEnabled = value;
				OnPropertyChanged("BlackScreenEnabled");
			}
		}

		public bool BlackScreen {
			get { return m_blackScreen; }
			set {
				m_blackScreen = value;
				OnPropertyChanged("BlackScreen");
			}
		}

		public bool LockInput {
			get { return m_lockInput; }
			set {
				m_lockInput = value;
				OnPropertyChanged("LockInput");
			}
		}

		public bool SaveEnabled {
			get { return m_saveEnabled; }
			set {
				m_saveEnabled = value;
				OnPropertyChanged("SaveEnabled");
			}
		}

		public bool Save {
			get { return m_save; }
			set {
				m_save = value;
				OnPropertyChanged("Save");
			}
		}

		public ServerInputControlVM() {
			OkButtonCommand = new CustomCommand(OkCommand);
			CancelButtonCommand = new CustomCommand(CancelCommand);
		}

		private void OkCommand(object emptyObject) {
			CloseCommand(true);
		}

		private void CancelCommand(object emptyObject) {
			CloseCommand(false);
		}

		private void CloseCommand(bool dialogResult) {
			// DialogResult is set before closing so the close handling can read it. When there is
			// no owner window, OnClosed is called directly instead of closing a window.
			DialogResult = dialogResult;
			if (this.OwnerWindow == null) {
				OnClosed();
			} else {
				OwnerWindow.Close();
			}
		}

		public override Visibility BottomPanelVisibility {
			get { return Visibility.Visible; }
		}

		public override Visibility OkButtonVisibility {
			get { return Visibility.Visible; }
		}

		public override Visibility CancelButtonVisibility {
			get { return Visibility.Visible; }
		}
	}
}
