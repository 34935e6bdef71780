using System;
using System.Threading;

namespace BrareVan.CaldeTo.Utils
{
    /// <summary>
    /// The named system mutex under which every instance-safe WinDivert interactor and executor
    /// checks and writes the driver lock value, so two processes cannot both pass the check.
    /// </summary>
    internal static class WinDivertLockMutex
    {
        private const string MutexName = @"Global\LorbeRelWindivertLock";

        public static void RunExclusive(Action body)
        {
            using (var mutex = new Mutex(false, MutexName))
            {
                try
                {
                    mutex.WaitOne();
                }
                catch (AbandonedMutexException)
                {
                    // Ownership is still acquired when the previous owner exited without releasing.
                }

                try
                {
                    body();
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
