/*
 * Turns a Common.SioState value into the localized text shown to the user, with one mapping for
 * the server side and one for the client side. Both read only from Properties.Resources, except
 * two client states that format Common.RaConfig.ProductName into their text. Both fall back to the
 * enum member name for any state they do not list, so an unlisted state still shows some text
 * instead of failing.
 */
using System.Windows;
using System.Windows.Interop;


namespace LorvaTia
{
	#region SioStateDescription

	/// <summary>
	/// Human readable descriptions of SioState
	/// </summary>
	internal class SioStateDescription
	{
		/// <summary>
		/// Server view: covers the connection and registration steps only; any client-side state
		/// such as LoggedIn reaches the default branch and is shown by its enum name.
		/// </summary>
		public static string ServerStateDescription(Common.SioState sioState)
		{
			switch (sioState)
			{
				case Common.SioState.Disconnected:
					return Properties.Resources.strStateDisconnected;
				case Common.SioState.ConnectionInProgress:
					return Properties.Resources.strStateConnectionInProgress;
				case Common.SioState.Connected:
					return Properties.Resources.strStateConnected;
				case Common.SioState.RegisterInProgress:
					return Properties.Resources.strStateRegistering;
				// On the server side a finished registration is reported as remote control being
				// allowed, not as a registered state.
				case Common.SioState.Registered:
					return Properties.Resources.strRemoteControlAllowed;
				default:
					return sioState.ToString();
			}
		}

		public static string ClientStateDescription(Common.SioState sioState)
		{
			switch (sioState)
			{
				case Common.SioState.Disconnected:
					return Properties.Resources.strStateDisconnected;
				case Common.SioState.ConnectionInProgress:
					return Properties.Resources.strStateConnectionInProgress;
				case Common.SioState.Connected:
					return Properties.Resources.strStateConnected;
				case Common.SioState.RegisterInProgress:
					return Properties.Resources.strStateRegistering;
				// The client view lists ClientRegistered; a plain Registered value is not listed
				// here, so it shows as its enum name.
				case Common.SioState.ClientRegistered:
					return Properties.Resources.strStateClientRegistered;
				case Common.SioState.KeyRequestInProgress:
					return Properties.Resources.strStateClientKeyRequestInProgress;
				case Common.SioState.KeyAccepted:
					return Properties.Resources.strStateClientKeyAccepted;
				case Common.SioState.LoginRequestInProgress:
					return Properties.Resources.strStateClientLoginInProgress;
				case Common.SioState.LoggedIn:
					return Properties.Resources.strStateClientLoggedIn;
				case Common.SioState.ClientConnectionInProgress:
					return Properties.Resources.strStateClientConnectionInProgress;
				case Common.SioState.ClientConnected:
					return Properties.Resources.strStateClientConnected;
				case Common.SioState.Started:
					return Properties.Resources.strStateClientStarted;
				case Common.SioState.Paused:
					return Properties.Resources.strStateClientPaused;
				case Common.SioState.RedirectionInProgress:
					return Properties.Resources.strStateClientRedirectionInProgress;
				case Common.SioState.UnattendedAccessRequestInProgress:
					return Properties.Resources.strStateClientUnattendedAccessRequestInProgress;
				case Common.SioState.UnattendedAccessRemoteStartInProgress:
					// These two resource strings are used as format patterns with the product name
					// as their argument.
					return string.Format(Properties.Resources.strStateClientUnattendedAccessRemoteStartInProgress, Common.RaConfig.ProductName);
				case Common.SioState.UnattendedAccessRemoteStarted:
					return string.Format(Properties.Resources.strStateClientUnattendedAccessRemoteStarted, Common.RaConfig.ProductName);
				default:
					return sioState.ToString();
			}
		}
	}
	#endregion
}
