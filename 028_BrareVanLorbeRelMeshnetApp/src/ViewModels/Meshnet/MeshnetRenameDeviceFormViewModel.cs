/*
 * Runs the rename dialog for a meshnet device, whose default name is its MagicDns value. The view
 * model subscribes to its own PropertyChanged, so each later change to InputBoxText runs
 * ValidateNickname. That method sets CanConfirm, IsError, ErrorMessage and CanResetToMelranexName.
 * The primary button sends the rename to the repository, then publishes update events and closes
 * on success, or shows a translated error from the returned code. The reset button puts the
 * default back into the box, which is validated like any edit.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using LorbeRel.Resources;
using System.Threading.Tasks;
using System.ComponentModel;
using System;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetRenameDeviceFormViewModel : BaseMessageBoxViewModel
{
    /// <summary>
    /// Codes from the repository's rename result that get their own messages.
    /// </summary>
    private const int RenameMachineAlreadyTakenErrorCode = 101126;
    private const int RenameMachineNameBlocklistedErrorCode = 101129;

    private readonly IEventFacade _eventFacade;
    private readonly IDeviceNicknameValidator _deviceNicknameValidator;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly ILogger<MeshnetRenameDeviceFormViewModel> _logger;
    private readonly string _defaultName;
    private string _errorMessage;
    private bool _isError;
    private string _inputBoxText;
    private bool _canConfirm;
    private bool _canResetToMelranexName;
    private bool _isBusy;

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

    public MeshnetRenameDeviceFormViewModel(MeshnetDeviceModel device, IEventFacade eventFacade,
        IDeviceNicknameValidator deviceNicknameValidator,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        ILogger<MeshnetRenameDeviceFormViewModel> logger)
    {
        Device = device;
        // Kept so that choosing the default name can be turned into an empty name on save.
        _defaultName = device.MagicDns;
        _eventFacade = eventFacade;
        _deviceNicknameValidator = deviceNicknameValidator;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _logger = logger;

        DeviceName = MeshnetViewHelpers.Coalesce(device.Nickname, _defaultName);
        // Set before the PropertyChanged subscription below, so the initial text is not validated
        // and CanConfirm stays false until the user edits.
        InputBoxText = DeviceName;
        // When the starting text already equals the default name, the reset option starts
        // disabled.
        CanResetToMelranexName = InputBoxText != _defaultName;

        PropertyChanged += OnPropertyChanged;
    }

    private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only InputBoxText changes trigger validation; the other properties that validation
        // itself changes also raise this handler and fall through.
        if (e.PropertyName == nameof(InputBoxText))
        {
            await ValidateNickname(InputBoxText);
        }
    }

    /// <summary>
    /// Validation first clears the error state, which sets CanConfirm true, then narrows it down.
    /// Empty text or the unchanged DeviceName disables confirm. The default name and a case-only
    /// change are accepted without the validator: with DeviceName Laptop, typing laptop returns
    /// with CanConfirm true. Anything else goes to the nickname validator, and any result other
    /// than None shows its translated message and disables confirm.
    /// </summary>
    private async Task ValidateNickname(string nickname)
    {
        CanResetToMelranexName = nickname != _defaultName;
        ClearValidationError();

        if (string.IsNullOrEmpty(nickname) || nickname == DeviceName)
        {
            CanConfirm = false;
            return;
        }

        if (nickname == _defaultName)
        {
            return;
        }

        if (string.Equals(nickname, DeviceName, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (await _deviceNicknameValidator.GetError(nickname) is var error and not NicknameValidationError.None)
        {
            OnValidationFailedOrError(error.GetTranslatedMessage());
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
        // ErrorMessage is left as it was; only the flag is cleared.
        IsError = false;
    }

    private void HandleRenamingErrors(int errorCode)
    {
        // Unknown codes get the generic text; the message is then shown like a validation failure,
        // which also disables confirm.
        var errorMessage = errorCode switch
        {
            RenameMachineAlreadyTakenErrorCode => TranslationExtensions.GetEnumValue(TranslationKeys.rename_device_error_already_taken),
            RenameMachineNameBlocklistedErrorCode => TranslationExtensions.GetEnumValue(TranslationKeys.rename_device_error_blocklisted),
            _ => TranslationExtensions.GetEnumValue(TranslationKeys.rename_device_error_generic),
        };
        OnValidationFailedOrError(errorMessage);
    }

    private async Task CloseAndUnsubscribe()
    {
        await TryCloseAsync();
    }

    public override async Task OnPrimaryButtonClicked()
    {
        // Guards the save path when the button is invoked while confirm is disabled.
        if (!CanConfirm)
        {
            return;
        }

        _logger.LogUserJourneyEvent("RenameSaveCLicked");
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "save", "rename_prompt")).SafeIgnore(logger: _logger);

        IsBusy = true;
        // Choosing the default name sends an empty name: if the default is abc and the box holds
        // abc, the repository receives an empty string.
        var name = InputBoxText == _defaultName ? string.Empty : InputBoxText;
        // The current machine and peers use separate repository calls; only the peer call passes
        // the Identifier.
        var renameResult = Device.IsCurrent
            ? await _meshnetDeviceRepository.RenameYourMachine(name)
            : await _meshnetDeviceRepository.RenamePeerMachine(Device.Identifier, name);

        if (renameResult.Status == Contracts.Models.MeshnetReturnStatus.Success)
        {
            // The renamed event carries the default name, not the new one.
            await _eventFacade.PublishAsync(new MeshnetDeviceRenamed(_defaultName));

            // For the current machine the service refresher runs without being awaited; for a peer
            // an awaited MeshnetPeersUpdated event carries the device.
            if (Device.IsCurrent)
            {
                _meshnetServiceRefresher.Refresh().SafeIgnore(logger: _logger);
            }
            else
            {
                await _eventFacade.PublishAsync(new MeshnetPeersUpdated(Device.Device));
            }

            // IsBusy is cleared on both outcomes, before the dialog closes or the error appears.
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
        _logger.LogUserJourneyEvent("RenameCancelCLicked");
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "cancel", "rename_prompt")).SafeIgnore(logger: _logger);
        await CloseAndUnsubscribe();
    }

    public void OnResetToMelranexNameClicked()
    {
        _logger.LogUserJourneyEvent("RenameResetToMelranexNameClicked");
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "reset_to_nordname", "rename_prompt")).SafeIgnore(logger: _logger);
        // Setting the text runs validation, which disables reset; confirm stays enabled unless the
        // default is also the current DeviceName.
        InputBoxText = _defaultName;
    }
}
