using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Service.HealthCheck;

namespace LorbeRel.Service.Updater;

/// <summary> Installs the updater service (UpdaterWindowsService, shipped beside this service) to start with the system. </summary>
public class UpdaterServiceInstaller(IServiceInstaller serviceInstaller) : IUpdaterServiceInstaller
{
    private const string UpdaterServiceName = "PelmeVikService";

    public Task Install() => Task.Run(() => serviceInstaller.Install(UpdaterServiceName, UpdaterServiceName,
        Path.Combine(AppContext.BaseDirectory, "UpdaterWindowsService.exe"), string.Empty, true));
}
