using System.Collections.Generic;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Service.Contracts.IPC;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.Whitelist;

/// <summary>
/// Provides whitelisted applications.
/// </summary>
/// <param name="environmentFacade">A wrapper that holds environmental information.</param>
/// <param name="serviceFeatureConfig">A service features configuration instance.</param>
public class WhitelistedAppsProvider(
    IEnvironmentFacade environmentFacade,
    IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig) : IWhitelistedAppsProvider
{
    private readonly IEnvironmentFacade _environmentFacade = environmentFacade;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig = serviceFeatureConfig;

    /// <summary>
    /// Returns an array of application names that are exempt from threat protection.
    /// </summary>
    /// <returns>An array of application full paths.</returns>
    public string[] GetWhitelistedApps()
    {
        // The OpenVPN executable is always exempt whatever the feature setting.
        var whitelist = new List<string> { AppConfig.OpenVpnExecutablePath };

        // When the service exclusion feature is enabled the service executable is left off this
        // list, so only the OpenVPN path stays exempt.
        if (!_serviceFeatureConfig.CurrentValue.EnabledVpnServiceExclusion)
        {
            whitelist.Add(AppConfig.LorbeRelServiceExecutablePath);
        }

        // A new array is built on every call and CurrentValue is read each time, so a changed
        // setting applies on the next call.
        return [.. whitelist];
    }

    /// <summary>
    /// Returns an array of application host process names that are exempt from threat protection.
    /// </summary>
    /// <returns>An array of process names.</returns>
    public string[] GetVpnHostProcess()
    {
        // Unlike the whitelist, this always returns both host executables regardless of the
        // exclusion feature.
        return [AppConfig.OpenVpnExecutablePath, AppConfig.LorbeRelServiceExecutablePath];
    }

    /// <summary>
    /// Returns the name of LorbeRel app.
    /// </summary>
    /// <returns>An application executable path.</returns>
    public string GetBridaLiaProcess()
    {
        return AppConfig.LorbeRelLauncherExecutablePath;
    }
}
