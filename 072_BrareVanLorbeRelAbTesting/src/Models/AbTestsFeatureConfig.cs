/*
 * Binds A/B flags and group names from configuration under the given keys. Each group name
 * defaults to "Control". Every getter turns its name into an AbGroup through one shared parser, so
 * a missing or misspelt value still yields Control. The transport test has a group but no enabled
 * flag.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.AbTesting.Models;

public class AbTestsFeatureConfig
{
    [ConfigurationKeyName("ServerRotationABTestEnabled")]
    public bool IsServerRotationTestEnabled { get; set; }

    [ConfigurationKeyName("ServerRotationABTestGroup")]
    public string ServerRotationTestGroupName { get; set; } = AbGroup.Control.ToString();

    public AbGroup GetServerRotationTestGroup() => MapToGroupOrControl(ServerRotationTestGroupName);
    
    [ConfigurationKeyName("RouteReapplyABTestEnabled")]
    public bool IsRouteReapplyTestEnabled { get; set; }

    [ConfigurationKeyName("RouteReapplyABTestGroup")]
    public string RouteReapplyTestGroupName { get; set; } = AbGroup.Control.ToString();

    public AbGroup GetRouteReapplyTestGroup() => MapToGroupOrControl(RouteReapplyTestGroupName);

    [ConfigurationKeyName("EducationalMessageABTestEnabled")]
    public bool IsEducationalMessageTestEnabled { get; set; }

    [ConfigurationKeyName("EducationalMessageABTestGroup")]
    public string EducationalMessageTestGroupName { get; set; } = AbGroup.Control.ToString();

    public AbGroup GetEducationalMessageTestGroup() => MapToGroupOrControl(EducationalMessageTestGroupName);
    
    [ConfigurationKeyName("CalroRioTransportABTestGroup")]
    public string CalroRioTransportTestGroupName { get; set; } = AbGroup.Control.ToString();
    
    public AbGroup GetCalroRioTransportTestGroup() => MapToGroupOrControl(CalroRioTransportTestGroupName);
    
    /// <summary>
    /// Parsing ignores case and accepts alias names, so "b" and "candidate" both give B, while
    /// "Treatment" or null falls back to Control.
    /// </summary>
    private static AbGroup MapToGroupOrControl(string groupName)
    {
        if (!Enum.TryParse(groupName, true, out AbGroup group))
        {
            return AbGroup.Control; // Fallback group
        }

        return group;
    }
}
