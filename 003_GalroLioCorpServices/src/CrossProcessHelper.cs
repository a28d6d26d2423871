using System;
using System.Threading;

namespace GalroLio.CorpServices
{
    /// <summary>
    /// Named kernel objects shared by the client and the service.
    /// </summary>
    public static class CrossProcessHelper
    {
        /// <summary>
        /// A flag with no name of its own, so it is shared by the threads of this process only.
        /// </summary>
        public class CrossProcessBoolVariable
        {
            private volatile bool m_value;

            public CrossProcessBoolVariable(bool value)
            {
                m_value = value;
            }

            public void SetTrue()
            {
                m_value = true;
            }

            public void Reset()
            {
                m_value = false;
            }
        }

        /// <summary>
        /// A kernel object name may hold a backslash only after its Global\ or Local\ prefix, so
        /// the path-like names callers pass are flattened first.
        /// </summary>
        public static Mutex MutexCreate(string name)
        {
            return new Mutex(false, @"Global\" + name.Replace('\\', '_'));
        }

        /// <summary>
        /// A mutex left by a process that died counts as acquired.
        /// </summary>
        public static bool MutexWaitOne(Mutex mutex, int milliseconds)
        {
            try
            {
                return mutex.WaitOne(milliseconds);
            }
            catch (AbandonedMutexException)
            {
                return true;
            }
        }

        /// <summary>
        /// Releases a mutex this thread owns and closes it; a mutex it does not own is only closed.
        /// </summary>
        public static void MutexRelease(Mutex mutex)
        {
            try
            {
                mutex.ReleaseMutex();
            }
            catch (ApplicationException)
            {
            }
            mutex.Dispose();
        }
    }
}
