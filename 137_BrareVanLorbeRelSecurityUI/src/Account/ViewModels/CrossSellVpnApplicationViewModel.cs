/*
 * Backs the settings panel that promotes the VPN app and the browser extension through five
 * commands. The email command sends an invite through the upsell invite API to the logged-in
 * user's address and exposes progress and outcome through IsBusy and IsEmailSent. The QR code
 * command shows the injected QrCodeViewModel as a modal dialog. The Android, iOS and browser
 * extension commands read their target URL from remote configuration at click time and open it
 * through one shared helper, which also writes the user journey log entry. Each command logs its
 * user journey event by name before doing its work.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

public class CrossSellVpnApplicationViewModel : Screen
{
    /// <summary>
    /// User journey event names written to the log, one per command.
    /// </summary>
    private const string EmailDownloadLinksClickedEvent = "EmailDownloadLinksClicked";
    private const string GetQrCodeClickedEvent = "GetQRCodeClicked";
    private const string LinkForAndroidClickedEvent = "LinkForAndroidClicked";
    private const string LinkForIosClickedEvent = "LinkForIOSClicked";
    private const string AddBrowserExtensionClickedEvent = "AddBrowserExtensionClicked";

    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Read through CurrentValue on every click, so a configuration update takes effect without
    /// recreating the view model.
    /// </summary>
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IUpsellInviteApiClient _upsellInviteApiClient;
    private readonly ILogger<CrossSellVpnApplicationViewModel> _logger;
    private readonly QrCodeViewModel _qrCodeViewModel;
    private readonly IDialogService _dialogService;
    private readonly IBrowser _browser;
    private readonly ICurrentUser _currentUser;

    /// <summary>
    /// Backing fields for the bindable IsBusy and IsEmailSent. Their setters raise change
    /// notification only when the value actually changes.
    /// </summary>
    private bool _isBusy;
    private bool _isEmailSent;

    public CrossSellVpnApplicationViewModel(IEventFacade eventFacade, IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IUpsellInviteApiClient upsellInviteApiClient, ICurrentUser currentUser, QrCodeViewModel qrCodeViewModel,
        IDialogService dialogService, IBrowser browser, ICommandFactory commandFactory,
        ILogger<CrossSellVpnApplicationViewModel> logger)
    {
        _eventFacade = eventFacade;
        _remoteConfig = remoteConfig;
        _upsellInviteApiClient = upsellInviteApiClient;
        _currentUser = currentUser;
        _qrCodeViewModel = qrCodeViewModel;
        _dialogService = dialogService;
        _browser = browser;
        _logger = logger;

        SendEmailCommand = commandFactory.Create(nameof(SendEmail), SendEmail);
        ShowQrCodeCommand = commandFactory.Create(nameof(ShowQrCode), ShowQrCode);
        OpenVpnAndroidLinkCommand = commandFactory.Create(nameof(OpenVpnAndroidLink), OpenVpnAndroidLink);
        OpenVpnIosLinkCommand = commandFactory.Create(nameof(OpenVpnIosLink), OpenVpnIosLink);
        OpenBrowserExtensionPageCommand =
            commandFactory.Create(nameof(OpenBrowserExtensionPage), OpenBrowserExtensionPage);
    }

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

    public bool IsEmailSent
    {
        get => _isEmailSent;
        set
        {
            if (_isEmailSent == value)
            {
                return;
            }

            _isEmailSent = value;

            NotifyOfPropertyChange(nameof(IsEmailSent));
        }
    }

    public IAsyncRelayCommand SendEmailCommand { get; }

    public IAsyncRelayCommand ShowQrCodeCommand { get; }

    public IAsyncRelayCommand OpenVpnAndroidLinkCommand { get; }

    public IAsyncRelayCommand OpenVpnIosLinkCommand { get; }
    
    public IAsyncRelayCommand OpenBrowserExtensionPageCommand { get; }

    private async Task SendEmail(CancellationToken token)
    {
        _logger.LogUserJourneyEvent(EmailDownloadLinksClickedEvent);

        // Without an email address no request is made and IsEmailSent is reset to false. The
        // journey event above is still logged.
        if (_currentUser.User.Email.IsNullOrWhiteSpace())
        {
            IsEmailSent = false;

            return;
        }

        // IsBusy stays true for the whole API call and is reset in finally, so it also returns to
        // false when the call throws or is cancelled.
        IsBusy = true;

        try
        {
            var result = await _upsellInviteApiClient.SendUpSellEmailInvite(_currentUser.User.Email, token)
                .ConfigureAwait(false);
            // Only the Success value in the first tuple item counts as sent. Any other result type
            // sets IsEmailSent to false, even after an earlier successful send.
            IsEmailSent = result.Result.Item1 == EmailSendResultType.Success;
        } finally
        {
            IsBusy = false;
        }
    }

    private async Task ShowQrCode(CancellationToken token)
    {
        _logger.LogUserJourneyEvent(GetQrCodeClickedEvent);

        // The same QrCodeViewModel instance is shown on every click, and it closes itself through
        // its own CloseCommand.
        await _dialogService.ShowModal(_qrCodeViewModel);
    }
    
    private async Task OpenBrowserExtensionPage(CancellationToken token)
    {
        // The configured extension URL is wrapped in LocalizedJsonString, and the string returned
        // by GetCurrent is the URL passed on to be opened.
        await OpenUrlAndLogUserJourneyEvent(AddBrowserExtensionClickedEvent,
            new LocalizedJsonString(_remoteConfig.CurrentValue.UpsellBrowserExtensionUrl).GetCurrent());
        
        // The analytics event is published without awaiting, and only after the browser call has
        // returned.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.FeatureTab, "open_browser_addon_page", "settings_tab"), token);
    }

    private async Task OpenVpnAndroidLink(CancellationToken token)
    {
        await OpenUrlAndLogUserJourneyEvent(LinkForAndroidClickedEvent, _remoteConfig.CurrentValue.UpsellAndroidAppUrl);
    }

    private async Task OpenVpnIosLink(CancellationToken token)
    {
        await OpenUrlAndLogUserJourneyEvent(LinkForIosClickedEvent, _remoteConfig.CurrentValue.UpsellIosAppUrl);
    }

    private async Task OpenUrlAndLogUserJourneyEvent(string userJourneyEvent, string url)
    {
        _logger.LogUserJourneyEvent(userJourneyEvent);

        // A blank or missing URL skips the browser call. The journey event has already been
        // logged, so the click is recorded even when nothing opens.
        if (!string.IsNullOrWhiteSpace(url))
        {
            await _browser.Open(url);
        }
    }
}
