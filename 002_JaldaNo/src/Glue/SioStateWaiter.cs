using System.Threading;
using GalroLio.Common;

namespace Cloud.Backup.RM.SIO
{
    /// <summary>Waits until the engine's server is up (ready) or gone (stopped).</summary>
    public class SioStateWaiter
    {
        private readonly ManualResetEventSlim signal = new ManualResetEventSlim();
        private bool ready;
        private bool stopped;

        public SioStateWaiter(SioState state)
        {
            OnStateChanged(state);
        }

        public void OnStateChanged(SioState state)
        {
            if (state == SioState.OnSioServerConnected || state == SioState.Run)
                SetStatus(true, false);
        }

        public void SetStatus(bool isReady, bool isStopped)
        {
            ready = isReady;
            stopped = isStopped;
            if (!signal.IsSet)
                signal.Set();
        }

        /// <summary>False once closed.</summary>
        public bool WaitForSignal()
        {
            try { signal.Wait(); return true; }
            catch (System.ObjectDisposedException) { return false; }
        }

        public bool GetReady() => ready;
        public bool GetStopped() => stopped;
        public void Close() => signal.Dispose();
    }
}
