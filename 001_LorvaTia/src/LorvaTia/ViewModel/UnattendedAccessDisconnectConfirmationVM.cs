/*
 * View model for a dialog that edits an unattended access disconnect setting: a mode picked from
 * the shared options list plus a flag for skipping confirmation. SetConfig loads a config into
 * these properties and GetConfig builds a new config from them, inverting the confirmation flag
 * each way. The preface text switches between confirm and config wording as
 * ConfirmButConfigContext changes. OK and Cancel both set DialogResult, then either close the
 * owner window or call OnClosed when there is none.
 */
using System.Windows;
using System.Linq;
using GalroLio.Common;
using LorvaTia.ViewModel.Options;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel
{
	[System.Reflection.Obfuscation]
	public class UnattendedAccessDisconnectConfirmationVM : DialogWindowVM
	{
		bool m_confirmButConfigContext;
		string m_preface;
		UnattendedAccessDisconnectModeItem m_uaDisconnModeItem;
		bool m_withoutConfirmation;

		public override Visibility BottomPanelVisibility
		{
			get { return Visibility.Visible; }
		}

		public override Visibility OkButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		public bool ConfirmButConfigContext
		{
			get { return m_confirmButConfigContext; }
			set
			{
				m_confirmButConfigContext = value;
				// UpdateViewParameters runs first, so Preface already holds the new wording when
				// listeners hear of this change.
				UpdateViewParameters();
				OnPropertyChanged("ConfirmButConfigContext");
			}
		}

		void UpdateViewParameters()
		{
			// True picks the confirm preface and false picks the config preface.
			Preface = m_confirmButConfigContext ? Properties.Resources.strUaDisconnCnf_ConfirmPreface : Properties.Resources.strUaDisconnCnf_ConfigPreface;	  
		}

		public string Preface { get { return m_preface; } set { m_preface = value; OnPropertyChanged("Preface"); }}

		public void SetConfig(RaUnattendedAccessDisconnectConfig config)
		{
			// First throws if no item in the shared list matches config.Mode, so that list must
			// already hold every mode a config can carry.
			UaDisconnModeItem = OptionsVM.Instance.UaDisconnModesCollection.First(a => a.Mode == config.Mode);
			// The config stores WithConfirmation and the view shows its opposite, so
			// WithConfirmation true becomes WithoutConfirmation false.
			WithoutConfirmation = !config.WithConfirmation;
		}

		public RaUnattendedAccessDisconnectConfig GetConfig()
		{
			var config = new RaUnattendedAccessDisconnectConfig();
			// Reads the selected mode item, which is null if the shared list was empty when the
			// dialog was built, and flips WithoutConfirmation back.
			config.Set(UaDisconnModeItem.Mode, !WithoutConfirmation);
			return config;
		}

		public UnattendedAccessDisconnectModeItem UaDisconnModeItem { get { return m_uaDisconnModeItem; } set {m_uaDisconnModeItem = value; OnPropertyChanged("UaDisconnModeItem");}}
		public bool WithoutConfirmation { get { return m_withoutConfirmation; } set { m_withoutConfirmation = value; OnPropertyChanged("WithoutConfirmation"); }}
		
		public UnattendedAccessDisconnectConfirmationVM()
		{
			// FirstOrDefault picks a default mode, or null for an empty list, and the flag starts
			// false, so UpdateViewParameters shows the config preface at first.
			UaDisconnModeItem = OptionsVM.Instance.UaDisconnModesCollection.FirstOrDefault();
			UpdateViewParameters();
			OkButtonCommand = new CustomCommand(OkCommand);
			CancelButtonCommand = new CustomCommand(CancelCommand);
		}

		void OkCommand(object emptyObject)
		{
			CloseCommand(true);
		}

		void CancelCommand(object emptyObject)
		{
			CloseCommand(false);
		}

		void CloseCommand(bool dialogResult)
		{
			DialogResult = dialogResult;
			// With no owner window, the dialog reports its closing through OnClosed.
			if (OwnerWindow == null)
				OnClosed();
			else 
				OwnerWindow.Close();
		}
	}
}
