using System;
using System.Diagnostics;
using System.IO;

namespace BrareVan.Liberation.OS;

/// <summary>
/// Starts a program without the tool's elevation: runas with the basic-user trust level gives it
/// the ordinary user's token.
/// </summary>
internal static class SystemUtility
{
    public static void ExecuteProcessUnElevated(string path, string args)
    {
        var runAs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "runas.exe");
        using var process = Process.Start(new ProcessStartInfo(runAs, $"/trustlevel:0x20000 \"\\\"{path}\\\" {args}\"") { UseShellExecute = false, CreateNoWindow = true });
    }
}
