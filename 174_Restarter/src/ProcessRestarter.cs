/*
 * Restarts every running process with the given name by stopping it in escalating steps, then
 * relaunching its executable with --rr. Stopping first asks the main window to close, then sets a
 * named event, then kills the process, and each wait is bounded by the timeout. The first failure
 * returns its code at once, and no matching process means Ok.
 */
using System.Diagnostics;
using System.Threading;
using Restarter.Models;

namespace Restarter
{
    public static class ProcessRestarter
    {
        public static int Restart(Arguments args)
        {
            // Processes are handled one at a time, so those after a failing one are left
            // untouched.
            foreach (var process in Process.GetProcessesByName(args.Name))
            {
                using (process)
                {
                    if (!TryStoppingProcess(process, args, out var fileName))
                    {
                        return ReturnCodes.ErrorStoppingProcess;
                    }

                    if (!TryStartingProcess(fileName))
                    {
                        return ReturnCodes.ErrorStartingProcess;
                    }
                }
            }

            return ReturnCodes.Ok;
        }

        private static bool TryStoppingProcess(Process process, Arguments args, out string fileName)
        {
            try
            {
                // note time in milliseconds can be more than 24 days (int limit)
                var timeoutInMilliseconds = (int)args.Timeout.TotalMilliseconds;
                // The path has to be read before stopping, while the process is still running.
                fileName = process.MainModule?.FileName;
                if (TryClosingNormally(process, timeoutInMilliseconds))
                {
                    return true;
                }

                if (TrySignalling(process, timeoutInMilliseconds))
                {
                    return true;
                }

                // Kill is not followed by any wait, so reaching this point counts as stopped.
                process.Kill();
            }
            catch
            {
                fileName = null;
                return false;
            }

            return true;
        }

        private static bool TrySignalling(Process process, int waitTimeout)
        {
            // The name is keyed on the process id, for example ExitRequest1234 for PID 1234, and
            // the event is created if absent, so Set only reaches a process that opened that same
            // name.
            var waitHandleName = $"ExitRequest{process.Id}";
            var eventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, waitHandleName);
            eventWaitHandle.Set();
            return process.WaitForExit(waitTimeout);
        }

        private static bool TryClosingNormally(Process process, int waitTimeout)
        {
            process.CloseMainWindow();
            return process.WaitForExit(waitTimeout);
        }

        private static bool TryStartingProcess(string fileName)
        {
            try
            {
                // The relaunch passes --rr, and its handle is closed without waiting on the new
                // process.
                var processToBeStarted = Process.Start(fileName, "--rr");
                if (processToBeStarted == null)
                {
                    return false;
                }

                processToBeStarted.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
