using System.Configuration;

namespace LorbeRel.Core.SplitTunneling;

/// <summary>
/// The kill switch apps stored in the service's configuration file, one path each.
/// </summary>
[ConfigurationCollection(typeof(AppPathElement), AddItemName = "killSwitchApp")]
public class KillSwitchAppsCollection : AppPathsCollection
{
}

/// <summary>
/// The apps let through while the internet kill switch blocks, one path each.
/// </summary>
[ConfigurationCollection(typeof(AppPathElement), AddItemName = "whitelistApp")]
public class InternetKillSwitchWhitelistAppsCollection : AppPathsCollection
{
}

public abstract class AppPathsCollection : ConfigurationElementCollection
{
    protected override ConfigurationElement CreateNewElement() => new AppPathElement();

    protected override object GetElementKey(ConfigurationElement element) => ((AppPathElement)element).Path;
}

public class AppPathElement : ConfigurationElement
{
    [ConfigurationProperty("path", IsKey = true, IsRequired = true)]
    public string Path
    {
        get => (string)this["path"];
        set => this["path"] = value;
    }
}
