using System;

namespace UpdaterWindowsService
{
    /// <summary>
    /// Runs the update service as a console process; Ctrl+C stops it as the service host's stop does.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                UpdateService.CurrentInstance?.Terminate();
            };
            return UpdateService.Run(args);
        }
    }
}
