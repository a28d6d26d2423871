/*
 * Chooses and prepares the activation selection control shown to a user without a full license.
 * The two public entry points read the state from LicenseProvider.A() and return either a plain
 * SelectActivationControl or a trial variant. For the trial variant, BuildMessages supplies a
 * title and description for the current trial status, and it also sets which activation types are
 * checked or enabled in the view model's collection. The control's DataContext must already be a
 * SelectActivationControlVM, because the trial path casts it directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using GalroLio.CorpServices.Activation;
using LorvaTia.Controls.Activation;
using LorvaTia.Properties;
using LorvaTia.ViewModel.Activation;

public class ActivationPanelFactory
{
    private const string ComponentName = "LicenseHelperUi";

    private static SelectActivationControl CreateActivationControl(List<string> items = null)
    {
        return new SelectActivationControl();
    }

    private static SelectActivationControl CreateTrialActivationControl()
    {
        SelectActivationControl control = CreateActivationControl();
        SelectActivationControlVM viewModel = (SelectActivationControlVM)control.DataContext;
        viewModel.ContinueTrialMode = true;
        ActivationMessages messages = BuildMessages(viewModel.ActivationTypes);
        // The title only replaces the existing text when it is non-empty, while the description is
        // always assigned. So a status with no case in BuildMessages keeps the original title.
        if (!string.IsNullOrEmpty(messages.GetTitle()))
        {
            // Index 1 is the second entry of ActivationTypes; the collection must hold at least
            // two items or the indexer throws.
            viewModel.ActivationTypes[1].Title = messages.GetTitle();
        }
        viewModel.ActivationTypes[1].Description = messages.GetDescription();
        return control;
    }

    /// <summary>
    /// Returns null when the product is licensed or freeware, so callers must handle getting no
    /// view. Any trial status other than UNKNOWN gives the trial variant, and UNKNOWN gives the
    /// plain control.
    /// </summary>
    public static UserControl GetActivationView()
    {
        if (LicenseProvider.A().IsLicensed || LicenseProvider.A().IsFreeWare)
        {
            return null;
        }
        if (LicenseProvider.A().GetTrialStatus() != TrialCheckStatus.UNKNOWN)
        {
            return CreateTrialActivationControl();
        }
        return CreateActivationControl();
    }

    /// <summary>
    /// Unlike GetActivationView, this checks only IsTrial and IsFreeWare, not IsLicensed, and
    /// ignores the trial status when choosing.
    /// </summary>
    public static UserControl GetTrialActivationView()
    {
        if (LicenseProvider.A().IsTrial && !LicenseProvider.A().IsFreeWare)
        {
            return CreateTrialActivationControl();
        }
        return CreateActivationControl();
    }

    private static ActivationMessages BuildMessages(ActivationTypeCollection activationTypes)
    {
        // Starting from the default struct means both texts are null and stay null for a status
        // with no case below, such as UNKNOWN.
        ActivationMessages messages = default(ActivationMessages);
        TrialCheckStatus status = LicenseProvider.A().GetTrialStatus();
        LogHelper.LogDebug(Localization.ActivationMessages.aH(), new object[] { Localization.ActivationMessages.ah(), status });
        switch (status)
        {
            case TrialCheckStatus.OK:
                {
                    BaseProductEdition edition = LicenseProvider.A().SupportedProductEditions.FirstOrDefault((item) => item.Id == LicenseProvider.A().LicenseProductId);
                    string productName = (edition != null && !string.IsNullOrEmpty(edition.ProductName)) ? edition.DisplayName : Resources.strLicensing_Free;
                    messages.SetTitle(Resources.strLicensing_ContinueTrial);
                    messages.SetDescription(string.Format(Resources.strLicensing_ContinueUsingFreeTrial, productName, LicenseProvider.A().TrialDaysLeft()));
                    // Preselects Trial over Freeware. First() throws InvalidOperationException if
                    // the collection has no entry of the requested kind, here and in the later
                    // branches.
                    activationTypes.First((type) => type.ActivationType == ActivationKind.Freeware).Checked = false;
                    activationTypes.First((type) => type.ActivationType == ActivationKind.Trial).Checked = true;
                    break;
                }
            case TrialCheckStatus.INIT_ERROR:
                // Trial is unchecked and disabled, and Freeware is checked exactly when
                // LicenseProvider.a() returns false.
                messages.SetTitle(LicenseProvider.a() ? LicenseProvider.B() : Resources.strLicensing_ContinueFreeware);
                messages.SetDescription(Resources.strLicensing_LicenseCheckFailed);
                activationTypes.First((type) => type.ActivationType == ActivationKind.Freeware).Checked = !LicenseProvider.a();
                activationTypes.First((type) => type.ActivationType == ActivationKind.Trial).Checked = false;
                activationTypes.First((type) => type.ActivationType == ActivationKind.Trial).Enabled = false;
                break;
            case TrialCheckStatus.TRIAL_EXPIRED:
            case TrialCheckStatus.ERROR:
                // Both statuses share the rest of this branch; only ERROR also shows a message box
                // with the support email first.
                if (status == TrialCheckStatus.ERROR)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(Resources.strLicensing_ErrorOccurredOnGettingLicense, LicenseProvider.A().GetSupportEmail()));
                }
                messages.SetTitle(LicenseProvider.a() ? LicenseProvider.B() : Resources.strLicensing_ContinueFreeware);
                messages.SetDescription(Resources.strLicensing_TrialPeriodExpired);
                activationTypes.First((type) => type.ActivationType == ActivationKind.Freeware).Checked = !LicenseProvider.a();
                activationTypes.First((type) => type.ActivationType == ActivationKind.Trial).Checked = false;
                activationTypes.First((type) => type.ActivationType == ActivationKind.Trial).Enabled = false;
                break;
        }
        return messages;
    }

    /// <summary>
    /// A mutable struct returned by value, so setters called on a copy do not change the caller's
    /// instance.
    /// </summary>
    private struct ActivationMessages
    {
        private string title;
        private string description;

        public string GetTitle()
        {
            return title;
        }

        public void SetTitle(string value)
        {
            title = value;
        }

        public string GetDescription()
        {
            return description;
        }

        public void SetDescription(string value)
        {
            description = value;
        }
    }
}
