/*
 * Asks PreventPowerSaveModes to keep the system and display awake while connections exist. If
 * startCondition is true, the block starts and a failure logs LastError. Otherwise, if
 * stopCondition is true, the block stops. With both false, nothing changes.
 */
using System;
using GalroLio.WinApi.WinApiPowerSave;

namespace LorvaTia
{
	public static class RaPowerSaveBlockControl
	{
		private const string ClsName = "RaPowerSaveBlockControl";

		/// <summary>
		/// The incoming and outgoing sets hold the same flags, so inButOut does not change which
		/// flags are passed.
		/// </summary>
		private static readonly ExecutionState m_inFlags  = ExecutionState.ES_SYSTEM_REQUIRED | ExecutionState.ES_DISPLAY_REQUIRED | ExecutionState.ES_CONTINUOUS;
		private static readonly ExecutionState m_outFlags = ExecutionState.ES_SYSTEM_REQUIRED | ExecutionState.ES_DISPLAY_REQUIRED | ExecutionState.ES_CONTINUOUS;

		public static void OnIncomingConnectionsChange(bool startCondition, bool stopCondition) { StartOrStop(startCondition, stopCondition, true); }

		public static void OnOutgoingConnectionsChange(bool startCondition, bool stopCondition) { StartOrStop(startCondition, stopCondition, false); }

		private static void StartOrStop(bool startCondition, bool stopCondition, bool inButOut)
		{
			try
			{
				var flags = inButOut ? m_inFlags : m_outFlags;
				if (startCondition)
				{
					if(!PreventPowerSaveModes.Instance.Start(flags))
						Logger.Error(PreventPowerSaveModes.Instance.LastError);
				}
				else if (stopCondition)
				{
					PreventPowerSaveModes.Instance.Stop(flags);
				}
			}
			catch (Exception ex)
			{
				Logger.Error($"{ClsName}.{nameof(StartOrStop)}", ex);
			}
		}
	}
}
