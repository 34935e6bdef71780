/*
 * Finds a network device in pnputil's device and driver listing, then reports whether it is
 * present, started or disabled, and its driver version. GetDriverInformation runs pnputil through
 * cmd.exe and feeds each stdout line to a small state machine. A line containing the device name
 * sets Installed, and a following Status line moves the state to Started or Disabled. For a
 * started device, a Driver Version line records the version and ends parsing. Disabled also ends
 * parsing, so a disabled device never gets a version.
 */
using System;
using System.Diagnostics;

namespace BrareVan.Utils.Drivers.PnpUtil;

public static class PnpUtility
{
    private const int ProcessWaitingPeriodInMilliseconds = 30000;

    public static DriverInformation GetDriverInformation(string driver)
    {
        using var process = new Process();
        var processStartInfo = new ProcessStartInfo
        {
            WindowStyle = ProcessWindowStyle.Hidden,
            FileName = Environment.SystemDirectory + "\\cmd.exe",
            Arguments = "/C pnputil /enum-devices /class Net /drivers",
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        process.StartInfo = processStartInfo;
        process.Start();

        var driverInformation = new DriverInformation();
        // Attached before BeginOutputReadLine, so no line is missed. The lambda reassigns the
        // captured variable because the parser may return a new instance instead of the one it was
        // given.
        process.OutputDataReceived += (_, dataReceivedEventArgs) =>
        {
            var pnpUtilOutputLine = dataReceivedEventArgs.Data;
            driverInformation = ParseOutputForTapDeviceInformation(driverInformation, pnpUtilOutputLine, driver);
        };

        process.BeginOutputReadLine();
        // The wait result is ignored: after 30 s, whatever has been parsed so far is returned.
        process.WaitForExit(ProcessWaitingPeriodInMilliseconds);

        return driverInformation;
    }

    private static bool IsTapDriverParsingCompleted(DriverStatus driverStatus)
    {
        return driverStatus is DriverStatus.VersionIdentified or DriverStatus.Disabled;
    }

    private static bool IsDeviceStatusLine(DriverStatus driverStatus, string pnpUtilOutputLine)
    {
        return driverStatus == DriverStatus.Installed && pnpUtilOutputLine.Contains("Status");
    }

    private static DriverInformation ParseOutputForTapDeviceInformation(DriverInformation driverInformation, string pnpUtilOutputLine, string driver)
    {
        if (string.IsNullOrEmpty(pnpUtilOutputLine) || IsTapDriverParsingCompleted(driverInformation.Status))
        {
            return driverInformation;
        }

        if (pnpUtilOutputLine.Contains(driver))
        {
            driverInformation.Status = DriverStatus.Installed;
            return driverInformation;
        }

        if (IsDeviceStatusLine(driverInformation.Status, pnpUtilOutputLine))
        {
            driverInformation.Status = ParseDeviceState(driverInformation.Status, pnpUtilOutputLine);
            if (driverInformation.Status == DriverStatus.Installed)
            {
                // The matched device is neither started nor disabled; its state must not carry over
                // to the next device in the output.
                driverInformation = new DriverInformation();
            }

            return driverInformation;
        }

        driverInformation = ParseDriverVersion(driverInformation, pnpUtilOutputLine);
        return driverInformation;
    }

    private static DriverInformation ParseDriverVersion(DriverInformation driverInformation, string pnpUtilOutputLine)
    {
        // Disabled never reaches this point because parsing stops at it, so in effect only a
        // started device gets a version.
        if (driverInformation.Status >= DriverStatus.Started
            && pnpUtilOutputLine.Contains("Driver Version"))
        {
            var outputParts = pnpUtilOutputLine.Split(
                [' '],
                StringSplitOptions.RemoveEmptyEntries);

            if (!Version.TryParse(outputParts[3], out var version))
            {
                version = new Version("0.0.0.0");
            }

            driverInformation.Version = version;
            driverInformation.Status = DriverStatus.VersionIdentified;
        }

        return driverInformation;
    }

    private static DriverStatus ParseDeviceState(DriverStatus driverStatus, string pnpUtilOutputLine)
    {
        if (pnpUtilOutputLine.Contains("Started"))
        {
            return DriverStatus.Started;
        }

        if (pnpUtilOutputLine.Contains("Disabled"))
        {
            return DriverStatus.Disabled;
        }

        return driverStatus;
    }
}
