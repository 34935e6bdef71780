using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Enums;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications;

/// <summary>
/// The shell's side of the update service: a manual check asks it for updates; when it has an update
/// that needs the app closed, the user is asked, and "Install" closes the app so it can install.
/// </summary>
public class ShellUpdateService : IShellUpdateService
{
    private readonly IUpdateServiceIpcClient _client;

    public ShellUpdateService(IUpdateServiceIpcClient client, IProductIpcServer server)
    {
        _client = client;
        server.OnNoUpdatesFound = () =>
        {
            NoUpdateFound?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(RpcResult.Success());
        };
        server.OnAppShutdownRequired = _ =>
        {
            UpdateRequiresUserInput?.Invoke(this, new UserInputRequiredArgs
            {
                ActionText = "Restart",
                Action = nameof(InstallAction.Install)
            });
            return Task.FromResult(RpcResult.Success());
        };
    }

    public event EventHandler<UserInputRequiredArgs>? UpdateRequiresUserInput;

    public event EventHandler? NoUpdateFound;

    public Task ForceUpdateCheck() =>
        _client.CheckForProductUpdates(new CheckForProductUpdatesMessage { Name = UpdaterConnection.ProductName, Channel = UpdaterConnection.Channel, IsManual = true });

    public Task ExecuteUserAction(string action, CancellationToken ct)
    {
        if (action == nameof(InstallAction.Install))
        {
            System.Windows.Application.Current?.Shutdown();
        }

        return Task.CompletedTask;
    }
}
