/*
 * Backs the mesh network on/off toggle and the "disable mesh network" button. State is driven by
 * MeshnetStateEvent messages, and ToggleMeshnet chooses start or stop from that state, publishing
 * analytics and user-journey logs first. An EnableMeshnet message reuses the toggle path, but only
 * while the state is Off. DisableMeshnet asks the user for confirmation, then calls the device
 * repository. Only after that call succeeds does it publish the messages that disable the feature
 * and request key cleanup.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;

internal class MeshnetToggleComponentViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly ILogger<MeshnetToggleComponentViewModel> _logger;
    private MeshnetState _state;
    private TranslationKeys _subtitle;

    public MeshnetToggleComponentViewModel(
        IEventFacade eventFacade,
        IMeshnetStateController meshnetStateController,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        ICommandFactory commandFactory,
        ILogger<MeshnetToggleComponentViewModel> logger)
    {
        _meshnetStateController = meshnetStateController;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _logger = logger;
        _eventFacade = eventFacade;

        // Both commands run their work through Task.Run and pass the command's cancellation token
        // both to Task.Run and to the method.
        ToggleMeshnetCommand = commandFactory.Create(
            nameof(ToggleMeshnetCommand),
            (ct) => Task.Run(() => ToggleMeshnet(ct), ct));

        DisableMeshnetCommand = commandFactory.Create(
            nameof(DisableMeshnetCommand),
            (ct) => Task.Run(() => DisableMeshnet(ct), ct));

        // Unlike the deprecated view model, no synchronization context is passed to these
        // subscriptions.
        _eventFacade.Subscribe<EnableMeshnet>(Handle);
        _eventFacade.Subscribe<MeshnetStateEvent>(Handle);
    }

    public MeshnetState State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange();
        }
    }

    public TranslationKeys Subtitle
    {
        get => _subtitle;
        set
        {
            if (_subtitle == value)
            {
                return;
            }

            _subtitle = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand ToggleMeshnetCommand { get; }

    public IAsyncRelayCommand DisableMeshnetCommand { get; }

    /// <summary>
    /// State changes only here. ToggleMeshnet never sets it itself, so the toggle reflects the
    /// state reported in these messages.
    /// </summary>
    public Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        State = message.State;
        return Task.CompletedTask;
    }

    /// <summary>
    /// This only ever switches the mesh network on. If the state is On or any other value, the
    /// message is ignored rather than toggling it off.
    /// </summary>
    public async Task Handle(EnableMeshnet message, CancellationToken cancellationToken)
    {
        if (State == MeshnetState.Off)
        {
            await ToggleMeshnet(cancellationToken);
        }
    }

    public async Task ToggleMeshnet(CancellationToken ct)
    {
        // State values other than Off and On fall through the switch with no action, analytics or
        // log.
        switch (State)
        {
            case MeshnetState.Off:
                // The reference depends on the parent screen. Under FileSharingOffViewModel it
                // becomes "file_sharing_view", and anywhere else it becomes "meshnet_screen". The
                // same value is passed to Start.
                var analyticsReference =
                    Parent is FileSharingOffViewModel ? "file_sharing_view" : "meshnet_screen";
                await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "on", analyticsReference), ct);
                _logger.LogUserJourneyEvent("MeshnetToggledOn");
                await _meshnetStateController.Start(userRequested: true, analyticsReference);
                break;
            case MeshnetState.On:
                _logger.LogUserJourneyEvent("MeshnetToggledOff");
                await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "off", "meshnet_screen"), ct);
                // Turning off always reports "meshnet_screen", whatever the parent is.
                await _meshnetStateController.Stop("Toggled off by user", userRequested: true);
                break;
        }
    }

    public async Task DisableMeshnet(CancellationToken ct)
    {
        // Both analytics events are published before the dialog opens, so they are recorded even
        // if the user then cancels.
        _logger.LogUserJourneyEvent("DeactivateMeshnetClicked");
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "disable_meshnet", "meshnet_screen"), ct);
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Prompt, "disable_meshnet_prompt", "meshnet_screen"), ct);

        var userAgreed = await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.DisableMeshnetPromptTitle.GetEnumValue(),
            TranslationKeys.DisableMeshnetPromptDescription.GetEnumValue(),
            TranslationKeys.DisableMeshnetPromptSelfRemove.GetEnumValue(),
            TranslationKeys.DisableMeshnetPromptForgetDevice.GetEnumValue(),
            true);

        // If the user declines, only the cancel analytics is sent and nothing is changed.
        if (!userAgreed)
        {
            _logger.LogUserJourneyEvent("DeactivateMeshnetCancelClicked");
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "keep_enabled", "disable_meshnet_prompt"), ct);
            return;
        }

        _logger.LogUserJourneyEvent("DeactivateMeshnetRemoveDeviceClicked");
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "disable_for_device", "disable_meshnet_prompt"), ct);
        var disableMeshnet = await _meshnetDeviceRepository.DisableMeshnetFeature();

        // If the repository call fails, the method returns quietly with no message published, so
        // the rest of the app is not told about the disable.
        if (!disableMeshnet.Success)
        {
            return;
        }

        // The disable notice goes out with a default payload before the key-cleanup request, and
        // both depend on the repository call having succeeded.
        await _eventFacade.Publish<Messages.Meshnet.MeshnetDisableFromApi>(default, ct);
        await _eventFacade.Publish(new global::LorbeRel.Core.Models.Meshnet.MeshnetCleanupKeysNeeded(), ct);
    }
}
