/*
 * Command-line options bound by the CommandLine parser. The name and the log path are required,
 * and the timeout defaults to 35 seconds.
 */
using CommandLine;

namespace Restarter.Models
{
    public class Arguments
    {
        [Option('n', "name", Required = true)]
        public string Name { get; set; }

        [Option('s', "service")]
        public bool IsWindowsService { get; set; }

        [Option('t', "timeout", Default = 35)]
        public int TimeoutInSeconds { get; set; }

        [Option('l', "logPath", Required = true)]
        public string LogPath { get; set; }

        public TimeSpan Timeout => TimeSpan.FromSeconds(TimeoutInSeconds);
    }
}
