/*
 * Backs the confirmation modal shown after an invitation is sent. It holds the invited email for
 * display and closes itself on request. The invite modal creates it directly with the email and a
 * logger built from its own logger factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Attributes;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals.InviteDeviceModal;

[ExcludeFromCodeCoverage(Justification = AttributeJustification.UiComponent)]
internal class MeshnetInviteDeviceSuccessModalViewModel : Screen
{
    private readonly ILogger<MeshnetInviteDeviceSuccessModalViewModel> _logger;
    private string _email;

    public MeshnetInviteDeviceSuccessModalViewModel(string email,
        ILogger<MeshnetInviteDeviceSuccessModalViewModel> logger)
    {
        Email = email;
        _logger = logger;
    }

    public string Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal))
            {
                return;
            }

            _email = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Logs the close-button journey event, then asks Caliburn.Micro to close this screen.
    /// </summary>
    public async Task Close()
    {
        _logger.LogUserJourneyEvent("MeshnetInvitationSentCloseButtonClicked");
        await TryCloseAsync();
    }
}
