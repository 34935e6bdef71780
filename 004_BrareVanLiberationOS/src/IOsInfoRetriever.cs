namespace BrareVan.Liberation.OS;

/// <remarks>
/// Since .NET's RuntimeInformation class doesn't provide Windows 10/11 OS version detection, 
/// I had to use other ways to get this:
/// https://docs.microsoft.com/en-us/dotnet/api/system.runtimeinformation
/// </remarks>
public interface IOsInfoRetriever
{
    /// <summary>
    /// Each TryGet method returns false when the value cannot be read, so callers should not use
    /// the out value then.
    /// </summary>
    bool TryGetOsName(out string osName);

    bool TryGetOsEdition(out string edition);

    bool TryGetOsBuildNumber(out string buildNumber);

    bool TryGetOsVersion(out string version);

    bool TryGetMachineGuid(out string machineGuid);

    bool TryGetInstalledNetFrameworkVersion(out string version);

    bool TryGetInstalledDotNetRuntimeVersions(out string versions);

    bool TryGetSystemManufacturer(out string manufacturer);

    bool TryGetSystemProductName(out string productName);

    bool TryGetSecureBootStatus(out bool isEnabled);

    /// <summary>
    /// Unlike the TryGet members, these two return a value directly.
    /// </summary>
    string GetArchitecture();

    string GetFriendlyOsName();
}
