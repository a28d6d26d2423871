using System.Linq;
using System.Windows;
using LorvaTia.Controls.Activation;
using LorvaTia.Properties;
using TorbeRo.Shared.WPF;

namespace LorvaTia.ViewModel.Activation
{
	/// <summary>
	/// The WPF licence screen: the kinds of activation (licence key, continue the trial, free
	/// version); Next opens the chosen kind's activation control over this one (licence key:
	/// LicenseActivationControl, free version: TrialActivationControl with FreewareActivationControlVM),
	/// or, for a running trial, continues it. The screen ends when an activation succeeded, the trial
	/// is continued, or the user exits.
	/// </summary>
	public class SelectActivationControlVM : DialogWindowVM, IModalControls
	{
		private bool m_continueTrialMode;

		public SelectActivationControlVM()
		{
			ModalControls = new ModalControls(this);
			ActivationTypes = new ActivationTypeCollection
			{
				new ActivationTypeVM { ActivationType = ActivationKind.ByLicenseKey, Title = Resources.strLicensing_ActivateLicenseKey, Description = Resources.strLicensing_ActivateLicenseKeyDescription },
				new ActivationTypeVM { ActivationType = ActivationKind.Trial, Title = Resources.strLicensing_Trial, Enabled = false },
				new ActivationTypeVM { ActivationType = ActivationKind.Freeware, Title = Resources.strLicensing_Free, Description = Resources.strLicensing_FreeDescription, Checked = true }
			};
			Title = Resources.strActivateLicenseDialog_Title;
			OkButtonText = Resources.btnNext_Text;
			OkButtonVisibility = Visibility.Visible;
			OkButtonIsDefault = true;
			ApplyButtonText = Resources.btnExit_Text;
			ApplyButtonVisibility = Visibility.Visible;
			OkButtonCommand = new CustomCommand(p => Next());
			ApplyButtonCommand = new CustomCommand(p =>
			{
				IsExit = true;
				OnClosed();
			});
		}

		public ModalControls ModalControls { get; private set; }

		public ActivationTypeCollection ActivationTypes { get; private set; }

		/// <summary>A trial is running: its entry is offered (and chosen) to continue it.</summary>
		public bool ContinueTrialMode
		{
			get { return m_continueTrialMode; }
			set
			{
				m_continueTrialMode = value;
				var trial = ActivationTypes.First(t => t.ActivationType == ActivationKind.Trial);
				trial.Enabled = value;
				foreach (var type in ActivationTypes)
					type.Checked = value ? type == trial : type.ActivationType == ActivationKind.Freeware;
			}
		}

		public bool IsActivated { get; private set; }
		public bool IsTrialContinued { get; private set; }
		public bool IsExit { get; private set; }

		private void Next()
		{
			var selected = ActivationTypes.FirstOrDefault(t => t.Checked && t.Enabled);
			if (selected == null)
				return;
			if (selected.ActivationType == ActivationKind.Trial)
			{
				IsTrialContinued = true;
				OnClosed();
				return;
			}
			BaseActivationControlVM vm;
			System.Windows.Controls.UserControl control;
			if (selected.ActivationType == ActivationKind.ByLicenseKey)
			{
				vm = new LicenseActivationControlVM();
				control = new LicenseActivationControl { DataContext = vm };
			}
			else
			{
				vm = new FreewareActivationControlVM();
				control = new TrialActivationControl { DataContext = vm };
			}
			vm.IsChangeActivationType = true;
			vm.Closed += (s, e) =>
			{
				if (vm.IsActivated)
				{
					IsActivated = true;
					OnClosed();
				}
				else if (vm.IsExit)
				{
					IsExit = true;
					OnClosed();
				}
			};
			ModalControls.Show(new ModalControlItem { UserControl = control });
		}
	}
}
