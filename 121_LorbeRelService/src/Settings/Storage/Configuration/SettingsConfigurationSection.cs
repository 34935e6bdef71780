/*
 * Maps the service's settings onto a .NET configuration section, with each property read and
 * written through the base indexer under its XML name. Besides flags for kill switch, split
 * tunneling, local network blocking, data sharing and the dashboard, it holds collections of
 * kill-switch apps, internet kill-switch whitelist apps, split tunneling apps and periodic task
 * times. SplitTunnelingAppCollection keys each element by the element object itself and enumerates
 * by index.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace LorbeRel.Service.Settings.Storage.Configuration;

internal class ServiceConfigurationSection : ConfigurationSection
{
    [ConfigurationProperty("killSwitchApps", IsRequired = false, IsDefaultCollection = true)]
    public KillSwitchAppsCollection KillSwitchApps
    {
        get => (KillSwitchAppsCollection)this["killSwitchApps"];
        set => this["killSwitchApps"] = value;
    }

    /// <summary>
    /// Required: loading a section without this attribute fails with a configuration error, and the
    /// same holds for isInternetKillSwitchEnabled.
    /// </summary>
    [ConfigurationProperty("isKillSwitchEnabled", IsRequired = true)]
    public bool IsKillSwitchEnabled
    {
        get => (bool)this["isKillSwitchEnabled"];
        set => this["isKillSwitchEnabled"] = value;
    }

    [ConfigurationProperty("isInternetKillSwitchEnabled", IsRequired = true)]
    public bool IsInternetKillSwitchEnabled
    {
        get => (bool)this["isInternetKillSwitchEnabled"];
        set => this["isInternetKillSwitchEnabled"] = value;
    }

    /// <summary>
    /// Optional, and reads as false when the attribute is absent.
    /// </summary>
    [ConfigurationProperty("internetKillSwitchInFullMode", IsRequired = false, IsDefaultCollection = false, DefaultValue = false)]
    public bool InternetKillSwitchInFullMode
    {
        get => (bool)this["internetKillSwitchInFullMode"];
        set => this["internetKillSwitchInFullMode"] = value;
    }

    [ConfigurationProperty("internetKillSwitchWhitelistApps", IsRequired = false, IsDefaultCollection = true)]
    public InternetKillSwitchWhitelistAppsCollection InternetKillSwitchWhitelistApps
    {
        get => (InternetKillSwitchWhitelistAppsCollection)this["internetKillSwitchWhitelistApps"];
        set => this["internetKillSwitchWhitelistApps"] = value;
    }

    [ConfigurationProperty("splitTunnelingEnabled", DefaultValue = false)]
    public bool SplitTunnelingEnabled
    {
        get => (bool)this["splitTunnelingEnabled"];
        set => this["splitTunnelingEnabled"] = value;
    }

    /// <summary>
    /// Reads as Invert when the attribute is absent.
    /// </summary>
    [ConfigurationProperty("serviceSplitTunnelingMode", DefaultValue = ServiceSplitTunnelingMode.Invert)]
    public ServiceSplitTunnelingMode ServiceSplitTunnelingMode
    {
        get => (ServiceSplitTunnelingMode)this["serviceSplitTunnelingMode"];
        set => this["serviceSplitTunnelingMode"] = value;
    }

    [ConfigurationProperty("splitTunnelingApps", IsRequired = false, IsDefaultCollection = true)]
    public SplitTunnelingAppCollection SplitTunnelingApps
    {
        get => (SplitTunnelingAppCollection)this["splitTunnelingApps"];
        set => this["splitTunnelingApps"] = value;
    }

    [ConfigurationProperty("periodicTasksTimesCollection", IsRequired = false, IsDefaultCollection = true)]
    public PeriodicTasksTimesCollection PeriodicTasksTimesCollection
    {
        get => (PeriodicTasksTimesCollection)this["periodicTasksTimesCollection"];
        set => this["periodicTasksTimesCollection"] = value;
    }

    [ConfigurationProperty("isLocalNetworkBlockEnabled", IsRequired = true, DefaultValue = false)]
    public bool IsLocalNetworkBlockEnabled
    {
        get => (bool)this["isLocalNetworkBlockEnabled"];
        set => this["isLocalNetworkBlockEnabled"] = value;
    }

    /// <summary>
    /// Unlike the other flags, this defaults to true, so data sharing is on unless the attribute
    /// says otherwise.
    /// </summary>
    [ConfigurationProperty("canSendAnonymousData", DefaultValue = true)]
    public bool CanSendAnonymousData
    {
        get => (bool)this["canSendAnonymousData"];
        set => this["canSendAnonymousData"] = value;
    }

    /// <summary>
    /// Reads as the string "default" when no channel is configured.
    /// </summary>
    [ConfigurationProperty("updateChannel", DefaultValue = "default")]
    public string UpdateChannel
    {
        get => (string)this["updateChannel"];
        set => this["updateChannel"] = value;
    }

    [ConfigurationProperty("allowIncomingConnections", DefaultValue = false)]
    public bool AllowIncomingConnections
    {
        get => (bool)this["allowIncomingConnections"];
        set => this["allowIncomingConnections"] = value;
    }

    [ConfigurationProperty("shouldShowDashboard", DefaultValue = false)]
    public bool ShouldShowDashboard
    {
        get => (bool)this["shouldShowDashboard"];
        set => this["shouldShowDashboard"] = value;
    }
}

/// <summary>
/// Items appear in the XML as splittunnelingApp elements.
/// </summary>
[ConfigurationCollection(typeof(SplitTunnelingAppElement), AddItemName = "splittunnelingApp")]
internal class SplitTunnelingAppCollection : ConfigurationElementCollection, IEnumerable<SplitTunnelingAppElement>
{
    public void Add(SplitTunnelingAppElement element) => BaseAdd(element);

    public void Clear() => BaseClear();

    /// <summary>
    /// Adds each element in order without clearing first, so existing items stay.
    /// </summary>
    public void AddRange(IEnumerable<SplitTunnelingAppElement> elements)
    {
        foreach (var element in elements)
        {
            BaseAdd(element);
        }
    }

    /// <summary>
    /// Called by the configuration system to create an element for each item it reads.
    /// </summary>
    protected override ConfigurationElement CreateNewElement() => new SplitTunnelingAppElement();

    /// <summary>
    /// The element object itself serves as the key, so ConfigurationElement's own equality decides
    /// which items count as the same.
    /// </summary>
    protected override object GetElementKey(ConfigurationElement element) => (SplitTunnelingAppElement)element;

    /// <summary>
    /// Walks indices 0 to Count - 1 through BaseGet and casts each item. The explicit
    /// implementation keeps the base class's non-generic enumerator for untyped use.
    /// </summary>
    IEnumerator<SplitTunnelingAppElement> IEnumerable<SplitTunnelingAppElement>.GetEnumerator()
    {
        return Enumerable.Range(0, Count).Select(i => (SplitTunnelingAppElement)BaseGet(i)).GetEnumerator();
    }
}

/// <summary>
/// One split tunneling app. All four attributes are required and none is a key, so an item's
/// identity comes from the whole element.
/// </summary>
internal class SplitTunnelingAppElement : ConfigurationElement
{
    [ConfigurationProperty("path", IsKey = false, IsRequired = true)]
    public string Path
    {
        get => (string)this["path"];
        set => this["path"] = value;
    }

    [ConfigurationProperty("appType", IsKey = false, IsRequired = true)]
    public AppType AppType
    {
        // The stored attribute is converted to the AppType enum by the configuration system when
        // the section loads.
        get => (AppType)this["appType"];
        set => this["appType"] = value;
    }

    [ConfigurationProperty("name", IsKey = false, IsRequired = true)]
    public string Name
    {
        get => (string)this["name"];
        set => this["name"] = value;
    }

    [ConfigurationProperty("startupArgs", IsKey = false, IsRequired = true)]
    public string StartupArgs
    {
        get => (string)this["startupArgs"];
        set => this["startupArgs"] = value;
    }
}
