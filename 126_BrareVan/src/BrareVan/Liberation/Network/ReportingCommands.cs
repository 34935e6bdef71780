/*
 * Runs "netsh interface ipv4 show interfaces" through ProcessStarter with a 700 ms timeout and
 * returns the captured output. Any exception is turned into an error message string instead of
 * being rethrown.
 */
using System;
using System.Diagnostics;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.Liberation.Network;

public static class ReportingCommands
{
    public static string GetNetworkInterfacesStatus()
    {
        try
        {
            var command = "netsh";
            var arguments = "interface ipv4 show interfaces";
            return GetProgramOutput(command, arguments);
        }
        catch (Exception ex)
        {
            // Callers always receive a string; a failure comes back as text that includes the
            // exception message.
            return $"Error while getting interfaces: {ex.Message}";
        }
    }

    private static string GetProgramOutput(string programName, string arguments)
    {
        var processStarter = new ProcessStarter
        {
            TimeOut = TimeSpan.FromMilliseconds(700),
        };

        var startInfo = new ProcessStartInfo
        {
            FileName = programName,
            Arguments = arguments,
        };

        var process = processStarter.Start(startInfo);
        return process.Output;
    }
}
