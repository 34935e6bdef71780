/*
 * Reads Windows host details from HKEY_LOCAL_MACHINE through the injected registry manager and
 * formats them as display strings. Every registry read goes through HklmGetString or HklmGetInt,
 * which catch any exception and map missing values to an empty string or null, so the
 * registry-backed methods report absent keys as blanks or false instead of throwing. The friendly
 * OS name combines several CurrentVersion values with the operating system's bitness. The .NET
 * Framework version is derived from the Release number, while newer runtimes come from a separate
 * runtime lookup.
 */
using Microsoft.Win32;
using BrareVan.Liberation.OS.WindowsRegistry;
namespace BrareVan.Liberation.OS;

public interface IOsInfo
{
    public string GetFriendlyOsName();
    public string GetOsEdition();
    public string GetMachineGuid();
    public string GetInstalledNetVersion();
    public string GetInstalledNetSdkVersions();
    public string GetFriendlySystemIdentification();
    public bool IsSecureBootEnabled();
}

// https://learn.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
public class OsInfo(IRegistryManager registryManager) : IOsInfo
{
    /// <summary>
    /// Builds "Product [ServicePack] bitness (major.minor, Build n)"; for example ProductName
    /// "Windows 10 Pro", no CSDVersion, a 64-bit OS, version values 10 and 0 and build 19045 give
    /// "Windows 10 Pro 64-bit (10.0, Build 19045)". An empty product name leaves a leading space.
    /// </summary>
    public string GetFriendlyOsName()
    {
        string name = "";
        string registryProductName = HklmGetString(
            @"SOFTWARE\Microsoft\Windows NT\CurrentVersion",
            "ProductName"
        );
        string registryCurrentServicePackVersion = HklmGetString(
            @"SOFTWARE\Microsoft\Windows NT\CurrentVersion",
            "CSDVersion"
        );

        if (!string.IsNullOrEmpty(registryProductName))
        {
            name += registryProductName;
        }
        if (!string.IsNullOrEmpty(registryCurrentServicePackVersion))
        {
            name = name + " " + registryCurrentServicePackVersion;
        }
        string architecture = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
        name = name + " " + architecture;
        // The parentheses are always appended, even when the version and build values are empty.
        name += " (";
        string versionString = GetVersion();
        if (!string.IsNullOrEmpty(versionString))
        {
            name += versionString;
        }
        string bn = HklmGetString(
            @"SOFTWARE\Microsoft\Windows NT\CurrentVersion",
            "CurrentBuildNumber"
        );
        if (!string.IsNullOrEmpty(bn))
        {
            name = name + ", Build " + bn;
        }
        name += ")";
        return name;
    }

    public string GetOsEdition() => HklmGetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "EditionID");

    public string GetMachineGuid() => HklmGetString(@"SOFTWARE\Microsoft\Cryptography", "MachineGuid");

    public string GetInstalledNetVersion()
    {
        // based on https://learn.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
        int? releaseKey = HklmGetInt(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release");
        // A missing value, or one that cannot be read as an int, means no 4.5+ Framework is
        // reported and yields an empty string.
        if (releaseKey == null)
        {
            return "";
        }

        return GetNET45PlusVersion(releaseKey.Value);
    }
    public string GetInstalledNetSdkVersions()
    {
        var runtimes = DotNetRuntimeIdentifier.GetInstalledDotNetRuntimes();
        // Each runtime becomes "name version", joined with "; "; no runtimes give an empty string.
        return string.Join("; ", runtimes.Select(runtime => $"{runtime.RuntimeName} {runtime.RuntimeVersion}"));
    }

    public string GetFriendlySystemIdentification()
    {
    string manufacturer = HklmGetString(@"System\CurrentControlSet\Control\SystemInformation", "SystemManufacturer");
    string productName = HklmGetString(@"System\CurrentControlSet\Control\SystemInformation", "SystemProductName");

        return $"Manufacturer: {manufacturer}; Product: {productName}";
    }

    public bool IsSecureBootEnabled()
    {
        const string key = @"SYSTEM\CurrentControlSet\Control\SecureBoot\State";
        const string valueName = "UEFISecureBootEnabled";
        int? value = HklmGetInt(key, valueName);
        // Only an exact value of 1 counts as enabled; a missing key or any other number returns
        // false.
        return value.HasValue && value.Value == 1;
    }

    /// <summary>
    /// Values go through ToString, so DWORD numbers become decimal text; if both are missing the
    /// result is just ".".
    /// </summary>
    private string GetVersion()
    {
        string versionMajor = HklmGetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber");
        string versionMinor = HklmGetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMinorVersionNumber");

        return versionMajor + "." + versionMinor;
    }

    /// <summary>
    /// Arms are tested top-down and the first match wins, e.g. 528049 fails &gt;= 533320 but passes
    /// &gt;= 528040, giving "4.8".
    /// </summary>
    private static string GetNET45PlusVersion(int releaseKey)
    {
        // From MSDN:
        // https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed#detect-net-framework-45-and-later-versions
        return releaseKey switch
        {
            >= 533320 => "4.8.1 or newer",
            >= 528040 => "4.8",
            >= 461808 => "4.7.2",
            >= 461308 => "4.7.1",
            >= 460798 => "4.7",
            >= 394802 => "4.6.2",
            >= 394254 => "4.6.1",
            >= 393295 => "4.6",
            >= 379893 => "4.5.2",
            >= 378675 => "4.5.1",
            >= 378389 => "4.5",
            _ => "No 4.5 or later version detected"
        };
    }

    private string HklmGetString(string path, string key)
    {
        try
        {
            // A null value becomes string.Empty, and exceptions from the registry manager also
            // yield an empty string.
            return registryManager.GetRegistryValue(Registry.LocalMachine, path, key, null)?.ToString() ?? string.Empty;
        }
        catch
        {
            return "";
        }
    }

    private int? HklmGetInt(string path, string key)
    {
        try
        {
            // Casting a null object to int? gives null; a value stored as another type throws on
            // the unboxing cast, which is caught below and also returns null.
            return (int?)registryManager.GetRegistryValue(Registry.LocalMachine, path, key, null);
        }
        catch
        {
            return null;
        }
    }
}
