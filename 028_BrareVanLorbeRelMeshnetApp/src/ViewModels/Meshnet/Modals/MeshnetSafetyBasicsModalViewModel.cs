/*
 * View model for the meshnet safety-basics message box: each button logs a named user-journey
 * event before handing off to the base class's matching click handler. Link clicks inside the text
 * go to the terms-of-service or privacy-policy page through the documentation URL handler. Link
 * tokens are matched by their Link string against the two public id constants.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Text;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Modals;

internal class MeshnetSafetyBasicsModalViewModel : BaseMessageBoxViewModel
{
    /// <summary>
    /// Public so the view can emit link tokens with the same ids that OpenLink matches on.
    /// </summary>
    public const string TermsOfServiceLinkId = "TermsOfService";
    public const string PrivacyPolicyLinkId = "PrivacyPolicy";

    public IAsyncRelayCommand ContinueCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }
    public IAsyncRelayCommand<LinkToken?> OpenLinkCommand { get; }

    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetSafetyBasicsModalViewModel> _logger;

    public MeshnetSafetyBasicsModalViewModel(
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetSafetyBasicsModalViewModel> logger)
    {
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        ContinueCommand = commandFactory.Create("ContinueCommand", Continue);
        CancelCommand = commandFactory.Create("CancelCommand", Cancel);
        CloseCommand = commandFactory.Create("CloseCommand", Close);
        OpenLinkCommand = commandFactory.Create<LinkToken?>("OpenLinkCommand", OpenLink);
    }

    private async Task Continue(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("SafetyBasicsClickedContinue");
        await OnPrimaryButtonClicked();
    }

    private async Task Cancel(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("SafetyBasicsClickedCancel");
        await OnSecondaryButtonClicked();
    }

    /// <summary>
    /// Logs the same event name as Cancel, then hands off to the tertiary handler.
    /// </summary>
    private async Task Close(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("SafetyBasicsClickedCancel");
        await OnTertiaryButtonClicked();
    }

    /// <summary>
    /// A null token, a null Link or any id other than the two constants falls to the last arm and
    /// completes without logging or opening anything.
    /// </summary>
    private Task OpenLink(LinkToken? link, CancellationToken ct) =>
        link?.Link switch
        {
            TermsOfServiceLinkId => OpenTermsOfService(),
            PrivacyPolicyLinkId => OpenPrivacyPolicy(),
            _ => Task.CompletedTask
        };

    private Task OpenTermsOfService()
    {
        _logger.LogUserJourneyEvent("SafetyBasicsTermsOfServiceClicked");
        return _documentationUrlsHandler.OpenTermsOfServicePage();
    }

    private Task OpenPrivacyPolicy()
    {
        _logger.LogUserJourneyEvent("SafetyBasicsPrivacyPolicyClicked");
        return _documentationUrlsHandler.OpenPrivacyPolicyPage();
    }
}
