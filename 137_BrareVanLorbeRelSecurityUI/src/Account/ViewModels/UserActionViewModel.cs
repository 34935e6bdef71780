using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Security.UI.Models;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

/// <summary>
/// The account settings item that opens the password change page in the browser, signed in
/// through a trust pass.
/// </summary>
public class UserActionViewModel : Screen
{
    private const string ChangePasswordUserJourneyEventName = "ChangePasswordClicked";

    private readonly IBrowser _browser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IOptionsMonitor<SecuritySettings> _settings;
    private readonly IBridaLiaUiEvents _events;
    private readonly ILogger<UserActionViewModel> _logger;

    public UserActionViewModel(IBrowser browser, ITrustPassUrlProvider trustPassUrlProvider,
        IOptionsMonitor<SecuritySettings> settings, IBridaLiaUiEvents events, ICommandFactory commandFactory,
        ILogger<UserActionViewModel> logger)
    {
        _browser = browser;
        _trustPassUrlProvider = trustPassUrlProvider;
        _settings = settings;
        _events = events;
        _logger = logger;

        ChangePasswordCommand = commandFactory.Create(nameof(ChangePasswordCommand), ChangePassword);
    }

    public IAsyncRelayCommand ChangePasswordCommand { get; }

    private async Task ChangePassword(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(ChangePasswordUserJourneyEventName);
        _events.ItemClicked("account", "change_password", UIItemType.ButtonSetting, string.Empty);

        var url = await _trustPassUrlProvider.GetUrlWithTrustPass(_settings.CurrentValue.ChangePasswordUrl);
        await _browser.Open(url.ToString());
    }
}
