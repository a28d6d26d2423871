/*
 * Creates or removes a registry subkey under HKEY_LOCAL_MACHINE and sets its default string value.
 * The subkey's path is formatted from resource strings and the configured service name. Both
 * methods catch every exception and only log it, so callers get no failure signal.
 */
using GalroLio.Common;
using Microsoft.Win32;
using System;

public class SafeModeRegistry {
    private const string ConfigName = "ConfigSafeMode";
    private const string SafeBootNetworkPath = "System\\CurrentControlSet\\Control\\SafeBoot\\Network";

    public static void Register() {
        try {
            using (RegistryKey serviceKey = Registry.LocalMachine.CreateSubKey(string.Format(Resources2.Messages.c(), Resources2.Messages.D(), RaConfigStatic.ServiceName))) {
                if (serviceKey != null) {
                    // An empty value name writes the key's default value.
                    serviceKey.SetValue(string.Empty, Resources2.Messages.d(), RegistryValueKind.String);
                    serviceKey.Close();
                }
            }
        }
        catch (Exception exception) {
            ServiceLog.InfoException(string.Format(Resources2.Messages.E(), Resources2.Messages.e()), exception);
        }
    }

    public static void Unregister() {
        try {
            // Passing false means a missing subkey raises no error.
            Registry.LocalMachine.DeleteSubKey(string.Format(Resources2.Messages.c(), Resources2.Messages.D(), RaConfigStatic.ServiceName), false);
        }
        catch (Exception exception) {
            ServiceLog.InfoException(string.Format(Resources2.Messages.F(), Resources2.Messages.e()), exception);
        }
    }
}
