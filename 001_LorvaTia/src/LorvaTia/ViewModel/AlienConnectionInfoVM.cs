/*
 * Represents one remote client's connection. Control, audio and disconnect requests for that
 * client go to a ClientEventsHandler, keyed by ClientId. Any exception from the handler is caught
 * and logged at info level, so it never reaches the command that triggered it. The second
 * constructor only fills display fields and builds no connection-bound commands.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using TorbeRo.Shared.WPF;
using GalroLio.Common;

namespace LorvaTia.ViewModel
{
    [Obfuscation]
    public class AlienConnectionInfoVM : ConnectionInfoVMBase
    {
        private const string ClsName = "AlienConnectionInfoVM";

        private readonly ClientEventsHandler m_eventsHandler;

        public ICommand ToggleClientControlEnabledCommand { get; protected set; }

        public AlienConnectionInfoVM(AlienConnection alienConnection, ClientEventsHandler eventsHandler) : base(alienConnection)
        {
            m_eventsHandler = eventsHandler;

            // Sends the negation of the current IsControlEnabled value; the property itself is not
            // changed by this call.
            ToggleClientControlEnabledCommand = new CustomCommand(parameters => SetClientControlEnabled(!IsControlEnabled));
        }

        /// <summary>
        /// Builds an entry with no connection and no events handler; the base class commands stay
        /// null and the audio flags are set directly.
        /// </summary>
        public AlienConnectionInfoVM(string clientId, string computerName, string userName, bool canHear, bool canSpeak) : base()
        {
            ComputerName = computerName;
            UserName = userName;
            ClientId = clientId;
            CanHear = canHear;
            CanSpeak = canSpeak;
        }

        public override void SetClientControlEnabled(bool controlEnabled)
        {
            try
            {
                // ClientId tells the handler which client the request is for.
                m_eventsHandler.OnSetClientControlEnabled(ClientId, controlEnabled);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.OnSetClientControlEnabled", ClsName), ex);
            }
        }

        protected override void SetClientAudioParameters(RaAudioParameters audioParameters)
        {
            try
            {
                m_eventsHandler.OnSetClientAudioParameters(ClientId, audioParameters);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.OnSetClientAudioParameters", ClsName), ex);
            }
        }

        public override void DisconnectClient()
        {
            try
            {
                m_eventsHandler.OnDisconnectClient(ClientId);
            }
            catch (Exception ex)
            {
                LogHelper.LogInfo(string.Format("{0}.OnDisconnectClient", ClsName), ex);
            }
        }
    }
}
