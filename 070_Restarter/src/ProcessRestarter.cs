/*
 * Restarts each running process with a given name by stopping it and relaunching its executable.
 * For each match, Restart reads the executable path, then stops the process. It first signals a
 * named event and waits, and kills the process if it has not exited in time. It then starts that
 * path with "--rr". Restart stores its logger in a static field that the helpers use, so it must
 * be set before they run.
 */
using System.Diagnostics;
using Restarter.Models;

namespace Restarter
{
    public static class ProcessRestarter
    {
        private const string ExitRequest = "ExitRequest";

        private static SimpleLogger _logger = new SimpleLogger("");

        public static int Restart(Arguments args, SimpleLogger logger)
        {
            _logger = logger;
            // If no process has this name, the loop is skipped and Ok is returned.
            var processes = Process.GetProcessesByName(args.Name);
            foreach (var process in processes)
            {
                _logger.Log($"Restarting process {process.ProcessName}");
                using (process)
                {
                    if (!TryStoppingProcess(process, args, out var fileName))
                    {
                        // Returns at the first failure, so later matches are not restarted.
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

        private static bool TryStoppingProcess(Process process, Arguments args, out string? fileName)
        {
            _logger.Log($"Stopping process {process.ProcessName}");
            try
            {
                var waitTimeout = (int)args.Timeout.TotalMilliseconds;
                // Read while the process still runs, because the path is needed to relaunch it
                // after it stops.
                fileName = process.MainModule?.FileName;
                if (TrySignalling(process, waitTimeout))
                {
                    _logger.Log("Signaling was successful");
                    return true;
                }

                _logger.Log("Killing the process");
                process.Kill();
            }
            catch (Exception ex)
            {
                _logger.Log($"Failed to stop process. Error: {ex}");
                fileName = null;
                return false;
            }

            return true;
        }

        private static bool TrySignalling(Process process, int waitTimeout)
        {
            // Named events exist on Windows only; elsewhere the caller goes on to Kill.
            if (!OperatingSystem.IsWindows())
                return false;

            // The process id is appended, so each process gets its own event name; for example,
            // pid 1234 gives ExitRequest1234.
            var eventName = ExitRequest + process.Id;
            var eventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, eventName);
            eventWaitHandle.Set();
            // Returns false if the process has not exited within the timeout, and the caller then
            // kills it.
            return process.WaitForExit(waitTimeout);
        }

        private static bool TryStartingProcess(string? fileName)
        {
            _logger.Log("Starting process");
            try
            {
                var process = Process.Start(fileName, "--rr");
                if(process == null)
                {
                    _logger.Log("Failed to start. Process is null");
                    return false;
                }
                process.Close();
            }
            catch (Exception ex)
            {
                _logger.Log($"Failed to start process. Error: {ex}");
                return false;
            }

            _logger.Log("Process started successfully");
            return true;
        }
    }
}
