/*
 * View model for activating the product with an email and license key. It supplies the dialog's
 * text and title, checks the input, then runs the activation on a background task. The result is
 * reported through message boxes on the thread that started the operation. OperationIsInProgress
 * stays true from launch until the user has been told the outcome.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using GalroLio.CommonHelpers;
using GalroLio.CorpServices;
using GalroLio.CorpServices.Activation;

using TaskScheduler = System.Threading.Tasks.TaskScheduler;
using Tasks = System.Threading.Tasks;

namespace LorvaTia.ViewModel.Activation {

    [Obfuscation]
    public class LicenseActivationControlVM
        : BaseActivationControlVM {

        /// <summary>
        /// Prefix for log entries, which appear as "LicenseActivationControlVM.DoOperation: ...".
        /// </summary>
        private const string ClsName = "LicenseActivationControlVM";

        protected override ActivationKind GetActivationType() {
            return ActivationKind.ByLicenseKey;
        }

        public override string GetEnterCodeDescriptionText() {
            return Properties.Resources.strLicensing_EnterCodeStartFreeware;
        }

        public override string GetEnterEmailDescriptionText() {
            return Properties.Resources.strLicensing_EnterEmailAndLicenseKeyAndClickActivate;
        }

        /// <summary>
        /// Checks run in order: email, then license key, then hardware id. The first failure shows
        /// a warning and returns before OperationIsInProgress is set, so no flag needs resetting on
        /// these paths.
        /// </summary>
        public override void DoOperation() {
            string operationName = string.Format("{0}.DoOperation", ClsName);
            string message;
            if (!IsEmailOk(out message)) {
                ShowMessageBox(
                    new MessageBoxParameters {
                        MessageText = message,
                        Caption = Title,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Warning
                    });

                return;
            }

            if (!IsLicenseKeyOk(out message)) {
                ShowMessageBox(
                    new MessageBoxParameters {
                        MessageText = message,
                        Caption = Title,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Warning
                    });

                return;
            }

            // Check before sendin license for getting empty environment details or no
            if (string.IsNullOrEmpty(HardwareId.GetValue(false))) {
                // Passing false to GetValue is the same call the check above uses; an empty or
                // null id stops activation and points the user to the support email.
                LogHelper.LogError("{0}: missing environment details", operationName);
                ShowMessageBox(
                    new MessageBoxParameters {
                        MessageText = string.Format(Properties.Resources.strLicensing_ErrorOnGettingEnvironmentDetails,
                                                    LicenseProvider.Get().GetSupportEmail()),
                        Caption = Title,
                        MessageBoxButton = MessageBoxButton.OK,
                        MessageBoxImage = MessageBoxImage.Warning
                    });

                return;
            }

            // Set before the task starts; each continuation below clears it on its own path.
            OperationIsInProgress = true;

            {
                // Captured on the calling thread so both continuations run back on it and can
                // safely touch bound properties. FromCurrentSynchronizationContext throws
                // InvalidOperationException when that thread has no synchronization context.
                var dispatcher = TaskScheduler.FromCurrentSynchronizationContext();
                {
                    // ActivateLicense runs on a thread pool thread; its bool result and out
                    // message are packed into a tuple because a lambda cannot return an out
                    // parameter.
                    Task<Tuple<bool, string>> task = Tasks.Task.Factory.StartNew(() => {
                        string resultMessage;
                        bool result = LicenseProvider.Get().ActivateLicense(Email, LicenseKey, out resultMessage);
                        return new Tuple<bool, string>(result, resultMessage);
                    });

                    // NotOnFaulted and OnlyOnFaulted split the outcomes, so exactly one of the two
                    // continuations handles each run. Item1 picks the branch and Item2 is the
                    // message shown either way.
                    task.ContinueWith(
                        t => {
                            if (t.Result.Item1) {
                                LogHelper.LogWarning("{0}.DoOperation: Ok", ClsName);
                                ShowMessageBox(
                                    new MessageBoxParameters {
                                        MessageText = t.Result.Item2,
                                        Caption = Title,
                                        MessageBoxButton = MessageBoxButton.OK,
                                        MessageBoxImage = MessageBoxImage.Information,
                                        ActionOnClose = obj => {
                                            // On success the in-progress flag is cleared only when
                                            // the user closes the box. IsActivated and OnClosed
                                            // follow that same close.
                                            OperationIsInProgress = false;
                                            IsActivated = true;
                                            OnClosed();
                                        }
                                    });
                            }
                            else {
                                LogHelper.LogError("{0}.DoOperation: {1}", ClsName, t.Result.Item2);
                                ShowMessageBox(new MessageBoxParameters {
                                    MessageText = t.Result.Item2,
                                    Caption = Title,
                                    MessageBoxButton = MessageBoxButton.OK,
                                    MessageBoxImage = MessageBoxImage.Error
                                });

                                // A refused activation leaves the dialog open with the flag
                                // cleared, so the user can correct the input and try again.
                                OperationIsInProgress = false;
                            }

                        }, CancellationToken.None, TaskContinuationOptions.NotOnFaulted, dispatcher);

                    task.ContinueWith(
                        t => {
                            string err = Properties.Resources.strLicensing_FailedActivateLicense;
                            if (t.Exception != null) {
                                // The inner exception's message is preferred because the task
                                // wraps what ActivateLicense threw. Otherwise the wrapper's own
                                // message is used.
                                err = t.Exception.InnerException == null
                                          ? t.Exception.Message
                                          : t.Exception.InnerException.Message;
                            }

                            LogHelper.LogError("{0}.DoOperation: {1}", ClsName, err);
                            // The detailed err only goes to the log; the user sees the generic
                            // failure text formatted with the support email.
                            ShowMessageBox(new MessageBoxParameters {
                                MessageText = string.Format(Properties.Resources.strLicensing_FailedActivateLicense,
                                                            LicenseProvider.Get().GetSupportEmail()),
                                Caption = Title,
                                MessageBoxButton = MessageBoxButton.OK,
                                MessageBoxImage = MessageBoxImage.Stop
                            });

                            OperationIsInProgress = false;
                        }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, dispatcher);
                }
            }
        }

        /// <summary>
        /// Title also serves as the caption of every message box raised by DoOperation.
        /// </summary>
        public override string Title { get { return Properties.Resources.strActivateLicenseDialog_Title; } }

        public override string OkButtonText { get { return Properties.Resources.btnActivateLicense_Text; } }
    }
}
