/*
 * Appends timestamped lines to a log file, one write per message. If the write fails, the error
 * goes to standard error off Windows. On Windows it is written as a warning to the Application
 * event log, so a failed file write is still reported somewhere.
 */
using System.Diagnostics;

namespace Restarter
{
    public class SimpleLogger
    {
        private readonly string _logFilePath;

        private const string RestarterExeName = "lorberel-restarter.exe";

        public SimpleLogger(string logPath = "")
        {
            _logFilePath = logPath;
        }

        internal void Log(string message)
        {
            try
            {
                // DateTime.Now gives local time, formatted by the current culture.
                var messageWithTimestamp = $"{DateTime.Now}: {message}";
                File.AppendAllText(_logFilePath, messageWithTimestamp + Environment.NewLine);
            }
            catch (Exception ex)
            {
                // Off Windows there is no event log; the warning goes to stderr.
                if (!OperatingSystem.IsWindows())
                {
                    Console.Error.WriteLine($"{RestarterExeName} [Warning] Failed to log to file. Exception: {ex}");
                    return;
                }

                using var eventLog =
                    new EventLog("Application") { Source = RestarterExeName };

                eventLog.WriteEntry(
                    $"Failed to log to file. Exception: {ex}",
                    EventLogEntryType.Warning);
            }
        }
    }
}
