/*
 * Keeps the analytics context's meshnet fields in step with the meshnet state and the user's
 * meshnet preference. Set and OnLogin read current values from the meshnet service and the user
 * config store into the context they are given. The two event handlers write to the injected
 * context when the state changes or the setting is saved. OnLogout clears the preference and
 * forces the enabled flag to false.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Analytics;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.Contracts;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Meshnet.App.Analytics;

internal sealed class MeshnetAnalyticsContextInitializer :
    IAnalyticsContext,
    IUserAnalyticsContext,
    IEventHandler<MeshnetStateEvent>,
    IEventHandler<IsMeshnetEnabledSettingSave>
{
    private readonly IBridaLiaContext _context;
    private readonly IMeshnetService _meshnetService;
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly ICurrentUser _currentUser;
    private readonly IAnalyticsHeartbeatRunner _heartbeatRunner;

    public MeshnetAnalyticsContextInitializer(
        IBridaLiaContext context,
        IMeshnetService meshnetService,
        IMeshnetUserConfigStore meshnetUserConfig,
        ICurrentUser currentUser,
        IAnalyticsHeartbeatRunner heartbeatRunner)
    {
        _context = context;
        _meshnetService = meshnetService;
        _meshnetUserConfig = meshnetUserConfig;
        _currentUser = currentUser;
        _heartbeatRunner = heartbeatRunner;
    }

    public async Task Set(IBridaLiaContext context)
    {
        // Only MeshnetState.On counts as enabled; any other state sets the flag to false.
        var meshnetState = await _meshnetService.GetMeshnetState();
        context.SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(
            meshnetState == MeshnetState.On);
    }

    public async Task OnLogin(IBridaLiaContext context)
    {
        context.UserPreferencesPrivateNetworkEnabled(await _meshnetUserConfig.GetEnabled());
    }

    public Task OnLogout(IBridaLiaContext context)
    {
        // The preference is unset, but the enabled flag is set to false rather than unset.
        context.UnsetUserPreferencesPrivateNetworkEnabled();
        context.SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(false);
        return Task.CompletedTask;
    }

    // Meshnet state change observer.
    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // Writes to the injected context, since event handlers are given no context argument.
        _context.SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(
            notification.State == MeshnetState.On);
        return Task.CompletedTask;
    }

    // Meshnet settings change observer.
    public async Task Handle(IsMeshnetEnabledSettingSave notification, CancellationToken cancellationToken)
    {
        // Reloads the saved value from the store rather than reading it from the notification.
        _context.UserPreferencesPrivateNetworkEnabled(await _meshnetUserConfig.GetEnabled());

        // A heartbeat is sent only when a user is logged in; when logged out, only the context
        // field changes.
        if (_currentUser.IsLoggedIn())
        {
            await _heartbeatRunner.SendHeartbeat(cancellationToken);
        }
    }
}
