/*
 * Validates the freeware start dialog's input, then runs the freeware activation request on a
 * background task and reports the outcome on the UI thread. If UseTrialActivationCode is set, the
 * trial code is checked first; otherwise the email is checked. A missing hardware identifier stops
 * the flow before any request is made. The background task returns a pair of success flag and
 * output message. Two continuations on the UI scheduler handle the result: one for a normal
 * completion and one for a faulted task. OperationIsInProgress is set before the task starts, and
 * both continuations clear it.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalroLio.Common;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Activation;
using LorvaTia.Properties;

namespace LorvaTia.ViewModel.Activation
{
    [Obfuscation]
    public class FreewareActivationControlVM : BaseActivationControlVM
    {
        /// <summary>
        /// Prefix for the operation name written into log lines.
        /// </summary>
        private const string ClsName = "FreewareActivationControlVM";

        protected override ActivationKind GetActivationType()
        {
            return ActivationKind.Freeware;
        }

        public override string GetEnterCodeDescriptionText()
        {
            return Resources.strLicensing_EnterCodeStartFreeware;
        }

        public override string GetEnterEmailDescriptionText()
        {
            return Resources.strLicensing_EnterEmailClickStartFreeware;
        }

        public override void DoOperation()
        {
            // Gives "FreewareActivationControlVM.DoOperation", passed as the first format argument
            // of every log call below.
            string operationName = string.Format("{0}.DoOperation", ClsName);
            string message;
            // Only one input is checked, depending on the mode. On failure, the checker's message
            // is shown as a warning and nothing is started.
            if (UseTrialActivationCode)
            {
                if (!IsTrialActivationCodeOk(out message))
                {
                    ShowMessageBox(new MessageBoxParameters
                        {
                            MessageText = message, Caption = Title, MessageBoxButton = MessageBoxButton.OK, MessageBoxImage = MessageBoxImage.Warning
                        });
                    return;
                }
            }
            else
            {
                if (!IsEmailOk(out message))
                {
                    ShowMessageBox(new MessageBoxParameters { MessageText = message, Caption = Title, MessageBoxButton = MessageBoxButton.OK, MessageBoxImage = MessageBoxImage.Warning });
                    return;
                }
            }

            // Without a hardware identifier, the user gets the environment-details error with the
            // support email. OperationIsInProgress has not been set yet, so returning here leaves
            // the dialog usable.
            if (string.IsNullOrEmpty(HardwareId.GetValue(false)))
            {
                LogHelper.LogError("{0}: missing environment details", operationName);
                ShowMessageBox(new MessageBoxParameters { MessageText = string.Format(Resources.strLicensing_ErrorOnGettingEnvironmentDetails, ((AbstractLicenseActivation)LicenseProvider.GetActivation()).GetSupportEmail()), Caption = Title, MessageBoxButton = MessageBoxButton.OK, MessageBoxImage = MessageBoxImage.Warning });
                return;
            }

            OperationIsInProgress = true;
            // Read into a local on the calling thread, so the background lambda gets a fixed
            // value: the typed code in trial mode, otherwise an empty string.
            string trialActivationCode = UseTrialActivationCode ? TrialActivationCode : string.Empty;
            // Taken here on the calling thread so both continuations run on it and can show
            // message boxes and change bound properties. FromCurrentSynchronizationContext throws
            // when there is no synchronization context, so DoOperation must be called from a
            // thread that has one, such as the WPF dispatcher thread.
            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            var activationTask = Task.Factory.StartNew(() =>
            {
                // The request is always marked as freeware and asks for the thank-you message.
                // OutMessage is read after ActivateFreeware returns, so that call is what fills it
                // for the failure path.
                var activationParameters = new ActivationParameters
                {
                    Email = Email, ProductId = ((AbstractLicenseActivation)LicenseProvider.GetActivation()).GetFreewareProductId(), TrialActivationCode = trialActivationCode, IsFreeware = true,
                    ShowThanksForActivation = true,
                };
                bool result = ((BaseLicenseActivation)LicenseProvider.GetActivation()).ActivateFreeware(activationParameters);
                return new Tuple<bool, string>(result, activationParameters.OutMessage);
            });

            // Runs when the task did not fault. Item1 true logs completion, marks the dialog
            // activated and closes it. Item1 false shows Item2, the message filled by the
            // activation call, as an error and leaves the dialog open for another try.
            activationTask.ContinueWith(task =>
            {
                if (task.Result.Item1)
                {
                    LogHelper.LogWarning(Localization.ActivationMessages.Trce_MethodFinished(), operationName);
                    OperationIsInProgress = false;
                    IsActivated = true;
                    OnClosed();
                }
                else
                {
                    ShowMessageBox(new MessageBoxParameters { MessageText = task.Result.Item2, Caption = Title, MessageBoxButton = MessageBoxButton.OK, MessageBoxImage = MessageBoxImage.Error });
                    OperationIsInProgress = false;
                }
            }, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, uiScheduler);

            // Runs only when the task faulted. StartNew wraps the thrown exception in an
            // AggregateException, so InnerException holds the original and its message is logged.
            // The user sees the generic freeware-request-failed text with the support email, not
            // the exception text.
            activationTask.ContinueWith(task =>
            {
                string exception = Resources.strLicensing_FailedActivateTrial;
                if (task.Exception != null)
                {
                    exception = task.Exception.InnerException == null ? task.Exception.Message : task.Exception.InnerException.Message;
                }
                LogHelper.LogError(Localization.ActivationMessages.CriticalError(), operationName, exception);

                ShowMessageBox(new MessageBoxParameters { MessageText = string.Format(Resources.strLicensing_FreewareRequestFailed, ((AbstractLicenseActivation)LicenseProvider.GetActivation()).GetSupportEmail()), Caption = Title, MessageBoxButton = MessageBoxButton.OK, MessageBoxImage = MessageBoxImage.Error });
                OperationIsInProgress = false;
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiScheduler);
        }

        public override string Title => Resources.strStartFreewareDialog_Title;

        public override string OkButtonText => Resources.btnStartFreeware_Text;

        public override Visibility ExtraButtonVisibility => Visibility.Collapsed;
    }
}
