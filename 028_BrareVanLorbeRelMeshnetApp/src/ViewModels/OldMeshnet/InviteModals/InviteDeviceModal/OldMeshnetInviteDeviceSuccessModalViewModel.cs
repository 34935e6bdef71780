/*
 * Backs the confirmation modal opened after an invite succeeds. It exposes the invited email,
 * given once through the constructor, as a notifying property, and its Close logs a user journey
 * event before closing the screen.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals.InviteDeviceModal;

internal class OldMeshnetInviteDeviceSuccessModalViewModel : Screen
{
    private readonly ILogger<OldMeshnetInviteDeviceSuccessModalViewModel> _logger;
    /// <summary>
    /// Starts as the constructor's email. The setter raises a change notification only for a value
    /// that differs by ordinal comparison.
    /// </summary>
    private string _email;

    public OldMeshnetInviteDeviceSuccessModalViewModel(string email, ILogger<OldMeshnetInviteDeviceSuccessModalViewModel> logger)
    {
        _logger = logger;
        _email = email;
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
            NotifyOfPropertyChange(nameof(Email));
        }
    }

    public async Task Close()
    {
        _logger.LogUserJourneyEvent("MeshnetInvitationSentCloseButtonClicked");
        await TryCloseAsync();
    }
}
