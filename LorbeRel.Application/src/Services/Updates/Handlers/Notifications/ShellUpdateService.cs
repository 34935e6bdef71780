using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Enums;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications;

/// <summary>
/// The shell's side of the update service: a manual check asks it for updates; a found update is
/// downloaded, a downloaded one installed while the "Updating" screen shows (the main screen comes
/// back if it fails to install); when the update needs the app closed, the user is asked, and
/// "Install" closes the app so it can install.
/// </summary>
public class ShellUpdateService : IShellUpdateService
{
    private readonly IUpdateServiceIpcClient _client;
    private readonly ILifeCycleManager _lifeCycleManager;

    public ShellUpdateService(IUpdateServiceIpcClient client, IProductIpcServer server, INavigator navigator,
        IDispatcher dispatcher, ILifeCycleManager lifeCycleManager)
    {
        _client = client;
        _lifeCycleManager = lifeCycleManager;
        // The service reads its next step from the answered message.
        server.OnUpdatesFound = message =>
        {
            message.DownloadAction = DownloadAction.Download;
            return Task.FromResult(RpcResult.Success());
        };
        server.OnUpdatesDownloaded = message =>
        {
            message.InstallAction = InstallAction.Install;
            _ = dispatcher.InvokeAsync(() => navigator.Navigate("Updating", CancellationToken.None), CancellationToken.None);
            return Task.FromResult(RpcResult.Success());
        };
        server.OnUpdatesFailedToInstall = result =>
        {
            _ = dispatcher.InvokeAsync(() => navigator.NavigateToMain(CancellationToken.None), CancellationToken.None);
            return Task.FromResult(RpcResult.Success());
        };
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
            _lifeCycleManager.ShutdownApp();
        }

        return Task.CompletedTask;
    }
}
