/*
 * Supplies the fixed list of executables that leak protection lets through: the OpenVPN executable
 * and this service's own executable, both paths taken from AppConfig.
 */
using System.Collections.Generic;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Service.Application;

namespace LorbeRel.Service.KillSwitch;

public class WhitelistedAppsProvider : IWhitelistedAppsProvider
{
    private readonly IEnvironmentFacade _environmentFacade;

    public WhitelistedAppsProvider(IEnvironmentFacade environmentFacade)
    {
        _environmentFacade = environmentFacade;
    }

    public IEnumerable<string> GetWhitelistedApps()
    {
        // A new list is built on each call, so a caller can change the result without affecting
        // later calls.
        return new List<string>
        {
            AppConfig.OpenVpnExecutablePath,
            AppConfig.LorbeRelServiceExecutablePath
        };
    }
}
