using System.Collections.Generic;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.DeviceInformation.Interfaces.Cachers;
using BrareVan.TelriRen.Shared.DeviceInformation.Models;
using BrareVan.TelriRen.Shared.WindowsRegistry;

namespace BrareVan.TelriRen.Shared.DeviceInformation.Cachers;

/// <summary>
/// The default browser from the user's http association, and the browsers whose version the registry shows.
/// </summary>
public class BrowserInfoCacher : IBrowserInfoCacher
{
    private const string DefaultBrowserPath = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
    private readonly IRegistryManager _registryManager;
    private readonly IBrowserVersionProvider _browserVersionProvider;

    public BrowserInfoCacher(IRegistryManager registryManager, IBrowserVersionProvider browserVersionProvider)
    {
        _registryManager = registryManager;
        _browserVersionProvider = browserVersionProvider;
    }

    public BrowserInfo PopulateCache()
    {
        var browsers = new List<string>();
        if (_browserVersionProvider.GetChromeVersion().Major > 0) browsers.Add("chrome");
        if (_browserVersionProvider.GetEdgeVersion().Major > 0) browsers.Add("edge");
        if (_browserVersionProvider.GetFirefoxVersion().Major > 0) browsers.Add("firefox");
        return new BrowserInfo(_registryManager.GetCurrentUserRegistryValue(DefaultBrowserPath, "ProgId") as string ?? string.Empty, browsers);
    }
}
