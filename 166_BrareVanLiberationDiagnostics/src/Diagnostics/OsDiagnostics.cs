/*
 * Gathers OS, memory, runtime and disk facts as a lazy sequence of CRLF-terminated lines; each
 * query runs only when its line is reached during enumeration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.Liberation.Diagnostics.Internal.Native;
using BrareVan.Liberation.OS;

namespace BrareVan.Liberation.Diagnostics.Diagnostics;

public class OsDiagnostics : IDiagnostics
{
    public async Task<IEnumerable<string>> Output() => CollectDiagnostics();

    private static IEnumerable<string> CollectDiagnostics()
    {
        yield return $"OS Version: {Environment.OSVersion}\r\n";
        yield return $"OS Architecture: {RuntimeInformation.OSArchitecture}\r\n";
        yield return $"Friendly OS Name: {OSInfo.GetFriendlyOSName()}\r\n";
        yield return $"OS Edition: {OSInfo.GetOSEdition()}\r\n";
        yield return $"RAM Used: {GetFriendlyRamUsedInformation()}\r\n";
        yield return $"Installed .NET Version: {OSInfo.GetInstalledNETVersion()}\r\n";
        yield return $"System Id: {OSInfo.GetFriendlySystemIdentification()}\r\n";
        yield return $"Secure boot enabled: {OSInfo.IsSecureBootEnabled()}\r\n";
        yield return $"Available disk space info: {GetAvailableDiskSpaceInfo()}\r\n";
    }

    private static string GetAvailableDiskSpaceInfo()
    {
        StringBuilder sb = new StringBuilder();

        foreach (DriveInfo info in DriveInfo.GetDrives())
        {
            sb.AppendLine("Drive " + info.Name);
            sb.AppendLine($"  Drive type: {info.DriveType}");
            // Drives that are not ready, such as an empty optical drive, get only name and type,
            // since reading their other properties fails.
            if (info.IsReady)
            {
                sb.AppendLine("  Volume label: " + info.VolumeLabel);
                sb.AppendLine("  File system: " + info.DriveFormat);
                // Bytes are integer-divided to whole MiB and right-aligned in 15 columns, so
                // 1,610,612,736 bytes prints as 1536.
                sb.AppendLine($"  Available space to current user:{info.AvailableFreeSpace / 1024 / 1024,15} MB");
                sb.AppendLine($"  Total available space:          {info.TotalFreeSpace / 1024 / 1024,15} MB");
                sb.AppendLine($"  Total size of drive:            {info.TotalSize / 1024 / 1024,15} MB");
            }
        }

        // The result is multi-line text that becomes the value of a single output line.
        return sb.ToString();
    }

    private static string GetFriendlyRamUsedInformation()
    {
        long physicalRamAvailable = PerformanceInfo.GetPhysicalAvailableMemoryInMiB();
        long physicalRamTotal = PerformanceInfo.GetTotalMemoryInMiB();

        // Printed as available MiB, a slash, then total MiB, for example 4096/16384.
        return $"{physicalRamAvailable}/{physicalRamTotal}";
    }
}
