using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Shared.Utilities;

public static class ProcessInfoUtils
{
    private const uint TokenQuery = 0x0008;
    private const int TokenElevation = 20;

    /// <summary>
    /// The name of the running process with this id, or null when there is none.
    /// </summary>
    public static string? GetProcessName(string pid)
    {
        try
        {
            using var process = Process.GetProcessById(int.Parse(pid));
            return process.ProcessName;
        }
        catch (Exception e) when (e is ArgumentException or FormatException or OverflowException or InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>
    /// Windows: the process token is elevated; elsewhere: the process runs as root.
    /// </summary>
    public static bool IsProcessElevated(int pid, ILogger logger)
    {
        if (!OperatingSystem.IsWindows())
            return GetUserId(pid) == "0";

        using var process = Process.GetProcessById(pid);
        if (!OpenProcessToken(process.Handle, TokenQuery, out var token))
        {
            logger.LogWarning("Cannot open the token of process {Pid}: {Error}", pid, Marshal.GetLastWin32Error());
            return false;
        }

        try
        {
            return GetTokenInformation(token, TokenElevation, out var elevated, sizeof(int), out _) && elevated != 0;
        }
        finally
        {
            CloseHandle(token);
        }
    }

    /// <summary>
    /// Both processes run under the same user; false when either user can't be read.
    /// </summary>
    public static bool UsersAreTheSame(string pid, string otherPid)
    {
        var user = GetUserId(int.Parse(pid));
        return user is not null && user == GetUserId(int.Parse(otherPid));
    }

    private static string? GetUserId(int pid)
    {
        try
        {
            if (!OperatingSystem.IsWindows())
            {
                // "Uid:\treal\teffective\tsaved\tfs"
                var uidLine = File.ReadLines($"/proc/{pid}/status").FirstOrDefault(l => l.StartsWith("Uid:"));
                return uidLine?.Split('\t', StringSplitOptions.RemoveEmptyEntries)[2];
            }

            using var process = Process.GetProcessById(pid);
            if (!OpenProcessToken(process.Handle, TokenQuery, out var token))
                return null;

            try
            {
                using var identity = new WindowsIdentity(token);
                return identity.User?.Value;
            }
            finally
            {
                CloseHandle(token);
            }
        }
        catch (Exception e) when (e is ArgumentException or InvalidOperationException or IOException or System.ComponentModel.Win32Exception)
        {
            return null;
        }
    }

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out int tokenInformation, int tokenInformationLength, out int returnLength);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool CloseHandle(IntPtr handle);
}
