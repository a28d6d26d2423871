/*
 * Handles the license commands given on the command line. ActivateLicense parses the activation
 * options and picks one of three flows: trial or freeware registration, activation with a key and
 * email, or an error when offline options are given without a key and email. Trial and freeware
 * requests all go through ActivateFreewareTrial, which either builds an offline request, applies
 * an offline activation key, or activates online. SaveTrialActivationCode only stores a trial
 * activation code. Failures go through WriteError, and license state is read and stored through
 * the static License helper and LicenseSettings.Instance.
 */
using System;
using TorbeRo.Base.CommandLine;
using TorbeRo.Base.License;
using GalroLio.Common;
using Microsoft.Win32;
using System.Windows;
using LorvaTia.CLI;

namespace LorvaTia.CLI
{
	class LicenseCommand
	{
        /// <summary>
        /// Formats the message with String.Format before adding the "ERROR: " prefix, so
        /// placeholders in the message need matching args. The finished line is sent to both the
        /// logger and standard output.
        /// </summary>
        static void WriteError(string message, params string[] args)
        {
            var err = "ERROR: " + String.Format(message, args);
            Logger.ErrorFormat(err);
            Console.WriteLine(err);
        }

        public static void ActivateLicense(string[] args)
		{
            // Every option is created, given its long alias and added before Parse runs, because
            // IsSet and Value are read only after parsing.
            var cmds = new CLParameterCollection
            {
                CollectionName = "Activate License Commands Help:"
            };

            var emailOption = new CLParameter("-e", "Email for license activation");
            emailOption.Aliases.Add("-email");
            cmds.Add(emailOption);

            var keyOption = new CLParameter("-k", "Key for license activation");
            keyOption.Aliases.Add("-key");
            cmds.Add(keyOption);

            var trialOption = new CLParameter("-t", "Request trial license");
            trialOption.Aliases.Add("-trial");
            cmds.Add(trialOption);

            var tacOption = new CLParameter("-tac", "Activation Code");
            cmds.Add(tacOption);
            
            var freewareOption = new CLParameter("-f", "Request freeware registration");
            freewareOption.Aliases.Add("-freeware");
            cmds.Add(freewareOption);
            
            var sourceAliasOption = new CLParameter("-sa", "Source alias");
            cmds.Add(sourceAliasOption);

            // The help text includes the support address from RaConfig, read when the option is
            // built.
            var offlineRequestOption = new CLParameter("-or", string.Format("Generate offline license request. Email & key are required. Request should be send via email to {0}", RaConfig.SupportEmail), true);
            offlineRequestOption.Aliases.Add("-offlinerequest");
            cmds.Add(offlineRequestOption);
            
            var offlineActivateOption = new CLParameter("-oa", "Offline license activation key. You should receive this key via email in response to offline request. Email & key are also required");
            offlineActivateOption.Aliases.Add("-offlineactivation");
            cmds.Add(offlineActivateOption);

            cmds.Parse(args);

            if (trialOption.IsSet || freewareOption.IsSet)
            {
                if (License.IsLicensed)
                {
                    WriteError("Product is already licensed");
                }
                else
                {
                    // An offline activation key is enough on its own here. Email and activation
                    // code are passed empty, and because offlineRequest is false,
                    // ActivateFreewareTrial goes straight to offline activation.
                    if (offlineActivateOption.IsSet)
                    {
                        ActivateFreewareTrial(string.Empty, string.Empty, offlineActivateOption.Value, false, offlineActivateOption.IsSet, freewareOption.IsSet, string.Empty);
                    }
                    else
                    {
                        // Both online registration and an offline request need either an email or
                        // an activation code to identify the user.
                        if (!emailOption.IsSet && !tacOption.IsSet)
                        {
                            WriteError("Email or Activation Code should be specified.");
                        }
                        else
                        {
                            var trialActivationCode = String.Empty;
                            if (tacOption.IsSet)
                            {
                                // Removes square brackets, braces and single or double quotes
                                // anywhere in the code, so a pasted {'AB12'} becomes AB12. This
                                // path sends no email and no source alias.
                                trialActivationCode = System.Text.RegularExpressions.Regex.Replace(tacOption.Value, @"[\[\]'""{}]+", String.Empty);
                                ActivateFreewareTrial(string.Empty, trialActivationCode, offlineActivateOption.Value, offlineRequestOption.IsSet, offlineActivateOption.IsSet, freewareOption.IsSet, string.Empty);
                            }
                            else
                            {
                                var email = emailOption.Value.Trim('\'');
								if (emailOption.IsSet && !License.IsEmailAddress(email))
								{
									WriteError("Valid email address should be specified.");
								}
								else
								{
                                    var sourceAlias = sourceAliasOption.IsSet ? sourceAliasOption.Value : string.Empty;

									// Use email from licensing right away because user can change it on UI in 
									// registration dialog or in offline registration
									LicenseSettings.Instance.UserEmail = email;
									LicenseSettings.Instance.ContinueWithFree = freewareOption.IsSet;
									// Save runs before the activation call, so the email and the
									// free choice stay stored even if activation then fails.
									LicenseSettings.Instance.Save();

									ActivateFreewareTrial(LicenseSettings.Instance.UserEmail, string.Empty, offlineActivateOption.Value, offlineRequestOption.IsSet, offlineActivateOption.IsSet, freewareOption.IsSet, sourceAlias);
								}
                            }
                        }
                    }
                }
            }
            else if (keyOption.IsSet || emailOption.IsSet)
            {
                // Checks run in a fixed order: already licensed, then missing key, then missing
                // email, then invalid email. Only the first problem found is reported.
                if (License.IsLicensed)
                {
                    WriteError("Product is already licensed");
                }
                else
                {
                    if (!keyOption.IsSet)
                    {
                        WriteError("License key is not specified.");
                    }
                    else
                    {
                        if (!emailOption.IsSet)
                        {
                            WriteError("Email address is not specified.");
                        }
                        else
                        {
                            var email = emailOption.Value.Trim('\'');
                            if (!License.IsEmailAddress(email))
                            {
                                WriteError("Valid email address should be specified.");
                            }
                            else
                            {
								// The environment is checked before the email and key are put into
								// LicenseSettings, so a failed check leaves both unchanged.
								if (!License.CheckEnvironment())
								{
									WriteError("An error occurred on getting environment details.");
								}
								else
								{
									LicenseSettings.Instance.UserEmail = email;
									LicenseSettings.Instance.ActivateKey = keyOption.Value;
									// An offline request takes priority over offline activation,
									// and offline activation takes priority over online
									// activation.
									if (offlineRequestOption.IsSet)
									{
										Console.WriteLine("Offline request generation");
                                        var offlineRequest = License.GetLicenseActivation().GetOfflineActivationRequest(new OfflineActivationParameters {Email = emailOption.Value, ActivationKey = keyOption.Value});
										Console.WriteLine("Offline request is generated. Please send the following to {0}", RaConfig.SupportEmail);
										Console.WriteLine(offlineRequest);
									}
									else
									{
										if (offlineActivateOption.IsSet)
										{
											Console.WriteLine("Offline activation");
											if (string.IsNullOrEmpty(offlineActivateOption.Value))
											{
												// The error names the -oa option so the user knows
												// where to put the key received by email.
												WriteError("Offline activation key is not specified. Actication key received via email in response to offline activation request should be specified after {0}", offlineActivateOption.Name);
											}
											else
											{
												string err;
												if (License.GetLicenseActivation().ActivateOffline(email, keyOption.Value, offlineActivateOption.Value, out err))
												{
													Console.WriteLine("You have successfully activated the product.");
												}
												else
												{
                                                    WriteError("Activation failed. License key or email is not valid. Please contact us at {0}.", RaConfig.SupportEmail);
												}
											}
										}
										else
										{
											Console.WriteLine("Activating license...");
											string errorMessage;
											// On failure, the error text returned by the
											// activation is shown as it is.
											var result = License.ActivateLicense(email, keyOption.Value, out errorMessage);
											if (result)
											{
												Console.WriteLine("You have successfully activated the product.");
											}
											else
											{
												WriteError(errorMessage);
											}
										}
									}
								}
                            }
                        }
                    }
                }
            }
            else if (offlineRequestOption.IsSet || offlineActivateOption.IsSet)
            {
                WriteError("License key and Email address should be specified.");
            }
		}

        /// <summary>
        /// Picks exactly one mode, in this order: offlineRequest first, then offlineActivate,
        /// otherwise online activation. When offlineRequest is true, offlineActivate and the
        /// offline key are not used.
        /// </summary>
        private static void ActivateFreewareTrial(string email, string trialActivationCode, string offlineActivationKey, bool offlineRequest, bool offlineActivate, bool isFreeware, string sourceAlias)
        {
            String errorMessage;
            if (offlineRequest)
            {
                Console.WriteLine("Offline request generation");
                // The request carries the email, the activation code and the freeware flag. The
                // support address printed with it comes from the license activation object, not
                // from RaConfig.
                var request = License.GetLicenseActivation().GetOfflineActivationRequest(new OfflineActivationParameters { Email = email, TrialActivationCode = trialActivationCode, IsFreeware = isFreeware });
                Console.WriteLine("Offline request is generated. Please send the following to {0}", License.GetLicenseActivation().GetSupportEmail());
                Console.WriteLine(request);
            }
            else
            {
                if (offlineActivate)
                {
                    Console.WriteLine("Offline activation");
                    if (string.IsNullOrEmpty(offlineActivationKey))
                    {
                        WriteError("Offline activation key is not specified. Actication key received via email in response to offline activation request should be specified after {0}", offlineActivationKey);
                    }
                    else
                    {
                        string err;
                        // No license key is sent, only the email and the offline key received by
                        // email.
                        if (License.GetLicenseActivation().ActivateOffline(email, string.Empty, offlineActivationKey, out err))
                        {
                            Console.WriteLine("Your trial license has been activated.");
                        }
                        else
                        {
                            // If the activation gives no reason, a generic message with the
                            // support address is shown instead of an empty error.
                            if (string.IsNullOrEmpty(err))
                            {
                                WriteError("Activation failed. License key or email is not valid. Please contact us at {0}.", License.GetLicenseActivation().GetSupportEmail());
                            }
                            else
                            {
                                WriteError(err);
                            }
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Requesting...");
                    if (isFreeware)
                    {
                        // Freeware registration uses the freeware product ID from the activation
                        // object. The result text is read from args.OutMessage for both success
                        // and failure.
                        var args = new ActivationParameters {
                            Email = email,
                            TrialActivationCode = trialActivationCode, 
                            ProductID = License.GetLicenseActivation().GetFreewareProductID(),
                            IsFreeware = true,
                            ShowThanksForActivation = TorbeRo.Shared.Dialogs.Activation.SelectActivation.ShowThanksForActivation, 
                            SourceAlias = sourceAlias
                        };

                        if (License.GetLicenseActivation().ActivateFreeware(args))
                        {
                            Console.WriteLine(args.OutMessage);
                        }
                        else
                        {
                            WriteError(args.OutMessage);
                        }
                    }
                    else
                    {
                        DateTime? trialExpirationDate;
                        // The text in errorMessage is printed as the confirmation on success and
                        // passed to WriteError on failure.
                        if (License.GetLicenseActivation().ActivateTrial(email, string.Empty, true, out errorMessage, out trialExpirationDate, trialActivationCode))
                        {
                            Console.WriteLine(errorMessage);
                        }
                        else
                        {
                            WriteError(errorMessage);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Parses only -tac and stores its value in LicenseSettings.
        /// </summary>
        public static void SaveTrialActivationCode(string[] args)
		{
            Logger.Info("SaveTrialActivationCode");

            var cmds = new CLParameterCollection();

            // Hidden from the help listing because of IsShowForHelp = false.
            var trialActivationCodeOption = new CLParameter("-tac", "Trial Activation Code") { IsShowForHelp = false };
            cmds.Add(trialActivationCodeOption);
            cmds.Parse(args);
            if (trialActivationCodeOption.IsSet)
            {
                LicenseSettings.Instance.TrialActivationCode = trialActivationCodeOption.Value;
            }
            // Settings are saved and the confirmation is printed whether or not -tac was given;
            // without it no code is changed.
            LicenseSettings.Instance.Save();
            System.Console.WriteLine("Trial Activation Code saved");
        }
	}
}
