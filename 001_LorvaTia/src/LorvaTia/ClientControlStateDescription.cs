/*
 * Turns a client control state into its localized tooltip text from the resources; a state with no
 * case below returns an empty string.
 */
using LorvaTia.Properties;
using GalroLio.Common;

namespace LorvaTia
{
	internal class ClientControlStateDescription
	{
		public static string Tooltip(ClientControlState clientControlState)
		{
			string status = string.Empty;

			// Only these five states have text, so any other enum value leaves status empty.
			switch (clientControlState)
			{
				case ClientControlState.ConnectionInProgress:
					status = Resources.strStateClientControlStateConnectionInProgress;
					break;
				case ClientControlState.ConnectionPaused:
					status = Resources.strStateClientControlStateConnectionPaused;
					break;
				case ClientControlState.Disconnected:
					status = Resources.strStateClientControlStateDisconnected;
					break;
				case ClientControlState.FullControl:
					status = Resources.strStateClientControlStateFullControl;
					break;
                case ClientControlState.ViewOnly:
					status = Resources.strStateClientControlStateViewOnly;
					break;
			}
			return status;
		}
	}
}
