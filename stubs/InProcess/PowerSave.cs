// Stand-in for the maker's power-save wrapper (GalroLio.WinApi.WinApiPowerSave: SetThreadExecutionState).
// Plain: it changes no system setting.
namespace GalroLio.WinApi.WinApiPowerSave
{
    [System.Flags]
    public enum ExecutionState : uint
    {
        ES_SYSTEM_REQUIRED = 0x00000001,
        ES_DISPLAY_REQUIRED = 0x00000002,
        ES_CONTINUOUS = 0x80000000
    }

    public class PreventPowerSaveModes
    {
        public static PreventPowerSaveModes Instance { get; } = new PreventPowerSaveModes();

        public string LastError { get; private set; } = string.Empty;

        public bool Start(ExecutionState flags) => true;

        public void Stop(ExecutionState flags) { }
    }
}
