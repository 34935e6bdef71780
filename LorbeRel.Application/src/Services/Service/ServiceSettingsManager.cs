using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.ServiceProxy.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Services.Service;

/// <summary>
/// The VPN service's settings as the app sees them: changes go to the service through its settings pipe; whether the
/// internet kill switch is on is read (read-only, reloaded when the service writes it) from the service's own settings file.
/// </summary>
public class ServiceSettingsManager(IPipeDiscovery pipes, ILogger<ServiceSettingsManager> logger, string serviceSettingsFile)
    : IServiceSettingsManager, IKillSwitchSettingsManager
{
    private readonly IPipeCaller<ISettingsGrpc> _service = pipes.GetCaller<ISettingsGrpc>();
    private readonly IConfiguration _serviceSettings = new ConfigurationBuilder().AddSqlite(serviceSettingsFile).Build();

    public ServiceSettingsManager(IPipeDiscovery pipes, ILogger<ServiceSettingsManager> logger)
        : this(pipes, logger, ApplicationPaths.ServiceConfig.FilePath)
    {
    }

    public void SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled) =>
        _service.InvokeFirst(c => c.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled), CancellationToken.None)
            .SafeIgnore(logger);

    public Task<bool> GetInternetKillSwitchEnabled() => Task.FromResult(_serviceSettings.GetValue<bool>("InternetKillSwitch:IsEnabled"));

    public Task TemporarilyDisableKillSwitch() => _service.InvokeFirst(c => c.PauseInternetKillSwitch(), CancellationToken.None);

    public Task ToggleInternetUsingLeakBlock(bool enabled) =>
        _service.InvokeFirst(c => c.ToggleInternetUsingLeakBlock(enabled), CancellationToken.None);
}
