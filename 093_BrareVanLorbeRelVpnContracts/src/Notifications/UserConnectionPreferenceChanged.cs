/*
 * Immutable MediatR notification, also an in-process IBaseEvent, that reports a change in the
 * user's connection preference.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class UserConnectionPreferenceChanged : IBaseEvent, INotification
{
    public UserConnectionPreferenceChanged(bool userRequestedDisconnect)
    {
        UserRequestedDisconnect = userRequestedDisconnect;
    }

    /// <summary>
    /// Get-only, so the value stays fixed once the constructor sets it.
    /// </summary>
    public bool UserRequestedDisconnect { get; }
}
