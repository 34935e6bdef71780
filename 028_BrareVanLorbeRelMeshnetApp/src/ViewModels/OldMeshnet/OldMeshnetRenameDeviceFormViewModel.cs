/*
 * Backs a rename dialog for a Meshnet device by validating the typed nickname and sending the
 * rename to the device repository. The constructor fills the input with the current name and then
 * subscribes to its own PropertyChanged. From then on, every edit of InputBoxText runs
 * ValidateNickname, which sets CanConfirm, IsError and ErrorMessage. Saving sends the nickname for
 * the current machine or for a peer. On success it publishes follow-up events and closes; on
 * failure it maps the returned error code to a message. Cancel closes the dialog, and reset puts
 * the MagicDns default back into the input, which re-runs validation.
 */
using System.ComponentModel;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;

internal class OldMeshnetRenameDeviceFormViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly IDeviceNicknameValidator _deviceNicknameValidator;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly ILogger<OldMeshnetRenameDeviceFormViewModel> _logger;
    /// <summary>
    /// Holds the device's MagicDns value, which also serves as the marker for having no custom
    /// nickname.
    /// </summary>
    private readonly string _defaultName;
    private string _errorMessage;
    private bool _isError;
    private string _inputBoxText;
    private bool _canConfirm;
    private bool _canResetToMelranexName;

    public string ErrorMessage
    {
        get => _errorMessage;
        private set
        {
            if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
            {
                return;
            }

            _errorMessage = value;
            NotifyOfPropertyChange(nameof(ErrorMessage));
        }
    }

    public bool IsError
    {
        get => _isError;
        private set
        {
            if (_isError == value)
            {
                return;
            }

            _isError = value;
            NotifyOfPropertyChange(nameof(IsError));
        }
    }

    public string InputBoxText
    {
        get => _inputBoxText;
        set
        {
            // Ordinal comparison means a change of letter case alone still counts as a change and
            // triggers validation.
            if (string.Equals(_inputBoxText, value, StringComparison.Ordinal))
            {
                return;
            }

            _inputBoxText = value;
            NotifyOfPropertyChange(nameof(InputBoxText));
        }
    }

    public bool CanConfirm
    {
        get => _canConfirm;
        private set
        {
            if (_canConfirm == value)
            {
                return;
            }

            _canConfirm = value;
            NotifyOfPropertyChange(nameof(CanConfirm));
        }
    }

    public bool CanResetToMelranexName
    {
        get => _canResetToMelranexName;
        private set
        {
            if (_canResetToMelranexName == value)
            {
                return;
            }

            _canResetToMelranexName = value;
            NotifyOfPropertyChange(nameof(CanResetToMelranexName));
        }
    }

    public string DeviceName { get; }

    public MeshnetDeviceModel Device { get; }

    private bool _isBusy;
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
            {
                return;
            }

            _isBusy = value;
            NotifyOfPropertyChange(nameof(IsBusy));
        }
    }

    public OldMeshnetRenameDeviceFormViewModel(MeshnetDeviceModel device,
        IEventFacade eventFacade,
        IDeviceNicknameValidator deviceNicknameValidator,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        ILogger<OldMeshnetRenameDeviceFormViewModel> logger)
    {
        Device = device;
        _defaultName = device.MagicDns;
        _eventFacade = eventFacade;
        _deviceNicknameValidator = deviceNicknameValidator;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _logger = logger;
        // DeviceName is fixed for the dialog's lifetime; validation compares new input against it,
        // not against later edits.
        DeviceName = MeshnetViewHelpers.Coalesce(device.Nickname, _defaultName);
        InputBoxText = DeviceName;
        CanResetToMelranexName = InputBoxText != _defaultName;
        // Subscribed after InputBoxText is set, so the initial value is never validated and
        // CanConfirm stays false until the user edits the text.
        PropertyChanged += HandlePropertyChanged;
    }

    private async void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(InputBoxText))
        {
            // Runs for every change of InputBoxText, including the one made by
            // OnResetToMelranexNameClicked.
            await ValidateNickname(InputBoxText);
        }
    }

    private async Task ValidateNickname(string nickname)
    {
        CanResetToMelranexName = nickname != _defaultName;
        // Clearing first sets CanConfirm to true, and each branch below either keeps or revokes
        // that. Only IsError is reset here; ErrorMessage keeps its previous text.
        ClearValidationError();

        // Empty input, or input identical to the current name, leaves nothing to save, so Save is
        // disabled.
        if (string.IsNullOrEmpty(nickname) || nickname == DeviceName)
        {
            CanConfirm = false;
            return;
        }

        // The MagicDns default is accepted without asking the validator; saving it later sends an
        // empty nickname.
        if (nickname == _defaultName)
        {
            return;
        }

        // A change that differs only in letter case, for example "laptop" to "Laptop", skips the
        // validator and can be saved.
        if (nickname.Equals(DeviceName, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // Any other text goes to the validator, and only a result other than None disables Save
        // and shows the translated message.
        NicknameValidationError validationResult = await _deviceNicknameValidator.GetError(nickname);
        if (validationResult is not NicknameValidationError.None)
        {
            OnValidationFailedOrError(validationResult.GetTranslatedMessage());
        }
    }

    private void OnValidationFailedOrError(string errorMessage)
    {
        ErrorMessage = errorMessage;
        IsError = true;
        CanConfirm = false;
    }

    private void ClearValidationError()
    {
        CanConfirm = true;
        IsError = false;
    }

    private void HandleRenamingErrors(int errorCode)
    {
        // 101126 maps to the not-premium message and 101129 to the duplicate message; every other
        // code gets the generic unsuccessful message.
        var message = errorCode switch
        {
            101126 => TranslationKeys.MeshnetRoutingChangeRenameNotPremiumError.GetEnumValue(),
            101129 => TranslationKeys.MeshnetRoutingChangeRenameDuplicateError.GetEnumValue(),
            _ => TranslationKeys.MeshnetRoutingChangeRenameUnsuccessfulError.GetEnumValue()
        };

        OnValidationFailedOrError(message);
    }

    private async Task CloseAndUnsubscribe()
    {
        await TryCloseAsync();
    }

    public override async Task OnPrimaryButtonClicked()
    {
        // Returns without logging or renaming while validation has Save disabled.
        if (!CanConfirm)
        {
            return;
        }

        _logger.LogUserJourneyEvent(MeshnetJourneys.RenameSaveCLicked.ToString());
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "save", "rename_prompt"))
            .SafeIgnore(_logger);

        IsBusy = true;
        // Choosing the MagicDns name sends an empty nickname rather than the name itself.
        var nickname = InputBoxText == _defaultName ? string.Empty : InputBoxText;
        // The current machine is renamed through RenameYourMachine with no identifier; any other
        // device is addressed by its Identifier.
        var renameResult = Device.IsCurrent
            ? await _meshnetDeviceRepository.RenameYourMachine(nickname)
            : await _meshnetDeviceRepository.RenamePeerMachine(Device.Identifier, nickname);
        if (renameResult.Status == MeshnetReturnStatus.Success)
        {
            await _eventFacade.Publish(new MeshnetDeviceRenamed(_defaultName));
            if (Device.IsCurrent)
            {
                // For the current device, the service refresh is started but not awaited; for a
                // peer, the peers-updated event is awaited instead.
                _meshnetServiceRefresher.Refresh().SafeIgnore(_logger);
            }
            else
            {
                await _eventFacade.Publish(new MeshnetPeersUpdated(Device.Device));
            }
            // IsBusy is cleared on both paths, before the dialog closes or before the error is
            // shown.
            IsBusy = false;
            await CloseAndUnsubscribe();
        }
        else
        {
            IsBusy = false;
            HandleRenamingErrors(renameResult.ErrorCode);
        }
    }

    public override async Task OnTertiaryButtonClicked()
    {
        _logger.LogUserJourneyEvent(MeshnetJourneys.RenameCancelCLicked.ToString());
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "cancel", "rename_prompt"))
            .SafeIgnore(_logger);
        await CloseAndUnsubscribe();
    }

    public void OnResetToMelranexNameClicked()
    {
        _logger.LogUserJourneyEvent(MeshnetJourneys.RenameResetToMelranexNameClicked.ToString());
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "reset_to_nordname", "rename_prompt")).SafeIgnore(_logger);
        // Assigning the default triggers HandlePropertyChanged, so validation runs and
        // CanResetToMelranexName becomes false.
        InputBoxText = _defaultName;
    }
}
