/*
 * Reads and writes the per-exe Windows Error Reporting LocalDumps subkey under HKEY_LOCAL_MACHINE,
 * which needs administrator rights to change.
 */
using Microsoft.Win32;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DumpRegistry
{
    private const string DumpsRegistryNode = @"SOFTWARE\Microsoft\Windows\Windows Error Reporting\LocalDumps";

    public void SetDump(string executableName, string dumpsFolder)
    {
        using var subKey = CreateDumpsSubkey(executableName);
        subKey?.SetValue("DumpFolder", dumpsFolder);
        subKey?.SetValue("DumpType", 2);
        subKey?.SetValue("DumpCount", 1);
        subKey?.Close();
    }

    public bool IsDumpsEnabled(string executableName, string dumpsFolder)
    {
        using var key = GetDumpsSubkey(executableName);
        // Returns false when the subkey or the DumpFolder value is missing. The match is exact and
        // case-sensitive, so C:\Dumps and c:\dumps count as different and trigger a rewrite.
        return key?.GetValue("DumpFolder", "").Equals(dumpsFolder) ?? false;
    }

    private static RegistryKey? GetDumpsSubkey(string exeName)
    {
        return Registry.LocalMachine.OpenSubKey($"{DumpsRegistryNode}\\{exeName}");
    }

    private static RegistryKey? CreateDumpsSubkey(string exeName)
    {
        return Registry.LocalMachine.CreateSubKey($"{DumpsRegistryNode}\\{exeName}");
    }
}
