/*
 * Keeps a per-machine id as the string value "id" under a fixed HKEY_LOCAL_MACHINE key and caches
 * it in a static field. GetValue reads lazily through GetFromRegistry. Regenerate writes a fresh
 * GUID plus a "timestamp" QWord and updates the same cache, so later GetValue calls see the new id
 * without rereading. It serialises across processes through a named mutex built from the registry
 * path and raises the cross-process RegenerateInProgress flag while working. Helper predicates
 * classify an id string, and IsBootRestoreMode applies one of them to the cached id.
 */
using System;
using Microsoft.Win32;

namespace GalroLio.CorpServices
{
	/// <summary>
	/// Запись в реестр при установке RA
	/// используется для анализа статистики
	/// </summary>
	public class HardwareId
    {
		public const string ClsName = "HardwareId";

		public const string BackupRegistryClsIdNoBrackets = "BA3D137D-C8B4-4e54-BAD8-35BC178821D9";

		public const string BackupRegistryClsId = "{BA3D137D-C8B4-4e54-BAD8-35BC178821D9}";

		/// <summary>
		/// Concatenated at compile time; the same path string also names the mutex used by
		/// Regenerate.
		/// </summary>
		public const string BackupRegistryPath = @"Software\Classes\CLSID\" + BackupRegistryClsId;

        public static string GetRegistryPath()
        {
            return BackupRegistryPath;
        }

        #region MyPeceful values

        #region header

        //read-only Hid 
        private static string _hid = null;

        /// <summary>
        /// Returns the cached id and rereads the registry only on first use, when forceRead is
        /// true, or while the cache is null, so a missing key or value means a fresh read on every
        /// call.
        /// </summary>
        public static string GetValue(bool forceRead = false)
        {
            if (_hid == null || forceRead)
            {
                _hid = GetFromRegistry();
            }

            return _hid;
        }

        /// <summary>
        /// Set after Regenerate acquires the mutex and cleared in its finally block, so other
        /// processes can tell a regeneration is under way.
        /// </summary>
        public static CrossProcessHelper.CrossProcessBoolVariable RegenerateInProgress=new CrossProcessHelper.CrossProcessBoolVariable(false);

        #endregion

        /// <summary>
        /// Yields null when the key is absent or "id" is not stored as a string.
        /// </summary>
        private static string GetFromRegistry()
        {
            string result = null;

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(GetRegistryPath()))
            {
                if (key != null)
                {
                    result = key.GetValue("id") as string;
                    key.Close();
                }
            }

            return result;
        }

        private const string BootRestoreModeHid = "{47E2208E-FB82-40D9-BEDE-4BEDC6F6B67E}";

        /// <summary>
        /// Null or empty gives false; otherwise the whole string must match the constant, ignoring
        /// case.
        /// </summary>
        public static bool IsBootRestoreModeHid(string hid)
        {
            return
                (!String.IsNullOrEmpty(hid))
                && BootRestoreModeHid.Equals(hid, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool? _isBootRestoreMode;
        /// <summary>
        /// Evaluated once per process and then fixed: a later Regenerate or forced reread does not
        /// change it, and any exception while reading gives false.
        /// </summary>
        public static bool IsBootRestoreMode
        {
            get
            {
                if (_isBootRestoreMode != null)
                {
                    return _isBootRestoreMode.Value;
                }

                try
                {
                    _isBootRestoreMode = IsBootRestoreModeHid(GetValue());
                }
                catch
                {
                    _isBootRestoreMode = false;
                }

                return _isBootRestoreMode.Value;
            }
        }

        public const string QuickSupportModeHidPrefix = "QSUPPORT";

        /// <summary>
        /// The prefix may appear anywhere in the string, ignoring case, so "xqsupport1" counts as
        /// true.
        /// </summary>
        public static bool IsQuickSupportModeHid(string hid)
        {
            return
                (!String.IsNullOrEmpty(hid))
                && (hid.IndexOf(QuickSupportModeHidPrefix, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }


        #endregion

		public static bool Regenerate(out string resultString)
        {
			const string thisMethodName = ClsName + ".Regenerate";
			resultString = null;
			System.Threading.Mutex registryMutex = null;
			RegistryKey key = null;
			bool inProgressSet = false;
			try
			{
                registryMutex = CrossProcessHelper.MutexCreate(GetRegistryPath());
				// Zero timeout: if another process holds the mutex, this returns false at once
				// instead of waiting.
				if (!CrossProcessHelper.MutexWaitOne(registryMutex, 0))
				{
					resultString = String.Format("{0} skipped: can't acquire mutex", thisMethodName);
					Logger.Warn(resultString);
					return false;
				}
                RegenerateInProgress.SetTrue();
                inProgressSet = true;

				key = Registry.LocalMachine.CreateSubKey(GetRegistryPath());
				if (key == null)
				{
					resultString = String.Format("{0} error: can't access registry key", thisMethodName);
                    Logger.Error(resultString);
					return false;
                }

                // check time-elapsed
                object val = null;
                try
                {
                    val = key.GetValue("timestamp", 0);
                }
				catch (Exception exc)
				{
					Logger.Error(String.Format("{0}.GetTimeStamp", thisMethodName), exc);
				}

				// A missing value comes back as the default 0, and a value not stored as a 64-bit
				// integer also becomes 0; either way the rate-limit check is skipped.
				var lastTimestamp = val as long? ?? 0;
				if (lastTimestamp != 0)
				{
					TimeSpan? elapsedTime = null;
					try
					{
						var previousTime = DateTime.FromBinary(lastTimestamp);
						elapsedTime = DateTime.UtcNow - previousTime;
					}
					catch (Exception exc)
					{
                        Logger.Error(String.Format("{0}.CalcElapsedTime", thisMethodName), exc);
					}
				    // Present check for arround 1 minute because of MutexWaitOne and other
                    if (elapsedTime.HasValue)
					{
						// With a timestamp 30 seconds old, elapsed is 30, under 60, so no new id
						// is written and false is returned.
						if (elapsedTime.Value.TotalSeconds < 60)
						{
                            resultString = String.Format("{0} skipped: timeout not exceeded, elapsedTime {1}s", thisMethodName, elapsedTime.Value.TotalSeconds);
                            Logger.WarnFormat(resultString);
							return false;
						}
					}
				}

                // Assigning the static cache here lets GetValue return the new id without
                // forceRead.
                _hid = Guid.NewGuid().ToString();
                key.SetValue("id", _hid);
                key.SetValue("timestamp", DateTime.UtcNow.Ticks, RegistryValueKind.QWord);

				resultString = String.Format("{0} completed, new Hid: {1}", thisMethodName, _hid);
                Logger.Notice(resultString);
				return true;
			}
			catch (Exception exc)
			{
				Logger.Error(String.Format("{0}.{1}", ClsName, thisMethodName), exc);
				resultString = String.Format("{0} internal error: {1}", thisMethodName, exc.Message);
				return false;
			}
			finally
			{
				if (registryMutex != null)
					CrossProcessHelper.MutexRelease(registryMutex);
				if (key != null)
					key.Close();
                if (inProgressSet)
                    RegenerateInProgress.Reset();
			}
		}
    }
}
