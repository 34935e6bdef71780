namespace PrineVan;

/// <summary>
/// The engine instance: NgCreate on construction, NgDestroy on Dispose; Enable* switch a feature on and return its wrapper.
/// </summary>
public sealed class PrineVan : IDisposable
{
    public PrineVan()
    {
        NgException.ThrowOnNgError(PrineVanH.NgCreate(IntPtr.Zero), "Could not create PrineVan");
    }

    public Version Version
    {
        get
        {
            var ptr = new VersionPtr();
            PrineVanH.NgGetVersion(ref ptr);
            return new Version
            {
                PrineVan = ptr.PrineVanPtr.GetUtf8String() ?? string.Empty,
                ScanLibrary = ptr.ScanLibraryPtr.GetUtf8String() ?? string.Empty,
                ManglerLibrary = ptr.ManglerLibraryPtr.GetUtf8String() ?? string.Empty,
                NshieldProxy = ptr.NshieldProxyPtr.GetUtf8String() ?? string.Empty,
                MshieldDriver = ptr.MshieldDriverPtr.GetUtf8String() ?? string.Empty,
                SentinelLibrary = ptr.SentinelLibraryPtr.GetUtf8String() ?? string.Empty,
                StickLibrary = ptr.StickLibraryPtr.GetUtf8String() ?? string.Empty
            };
        }
    }

    public void SetApiToken(string token)
    {
        using var value = new Utf8String(token);
        NgException.ThrowOnNgError(PrineVanH.NgSetApiToken(value, value.Length), "Could not set API token");
    }

    public void SetApiUrl(string url)
    {
        using var value = new Utf8String(url);
        NgException.ThrowOnNgError(PrineVanH.NgSetApiUrl(value, value.Length), "Could not set API url");
    }

    public FileProtection EnableFileProtection(string quarantineFolder, string driverName, string driverAltitude, bool enableHistory)
    {
        using var folder = new Utf8String(quarantineFolder);
        using var name = new Utf8String(driverName);
        using var altitude = new Utf8String(driverAltitude);
        NgException.ThrowOnNgError(
            PrineVanH.NgEnableFileProtection(folder, folder.Length, name, name.Length, altitude, altitude.Length, enableHistory),
            "Could not enable file protection");
        return new FileProtection();
    }

    public WebProtection EnableWebProtection(string driverName)
    {
        using var name = new Utf8String(driverName);
        NgException.ThrowOnNgError(PrineVanH.NgEnableWebProtection(name, name.Length), "Could not enable web protection");
        return new WebProtection(driverName);
    }

    public SystemProtection EnableSystemProtection()
    {
        NgException.ThrowOnNgError(PrineVanH.NgEnableSystemProtection(), "Could not enable system protection");
        return new SystemProtection();
    }

    public void Dispose() => PrineVanH.NgDestroy();
}

public sealed class SystemProtection
{
    internal SystemProtection()
    {
    }

    public void Disable() => NgException.ThrowOnNgError(PrineVanH.NgDisableSystemProtection(), "Could not disable system protection");

    public List<VulnerableApp> GetVulnerableApps(string userSid)
    {
        using var sid = new Utf8String(userSid);
        NgException.ThrowOnNgError(PrineVanH.NgSystemProtectionGetVulnerableApps(sid, sid.Length, out var result), "Could not get vulnerable apps");
        try
        {
            return Json.Deserialize<List<VulnerableApp>>(result.GetUtf8String() ?? "[]");
        }
        finally
        {
            PrineVanH.NgFreeString(result);
        }
    }
}
