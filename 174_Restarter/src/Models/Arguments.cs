/*
 * Holds the parsed command-line options: the target name, whether it is a Windows service, and a
 * wait timeout.
 */
using System;
using CommandLine;

namespace Restarter.Models
{
    public class Arguments
    {
        [Option('n', "name", Required = true)]
        public string Name { get; set; }
        
        [Option('s', "service")]
        public bool IsWindowsService { get; set; }

        [Option('t', "timeout", Default = 10)]
        public int TimeoutInSeconds { get; set; }
        
        /// <summary>
        /// Default 10 seconds gives a 10-second TimeSpan.
        /// </summary>
        public TimeSpan Timeout => TimeSpan.FromSeconds(TimeoutInSeconds);
    }
}
