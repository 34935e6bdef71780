/*
 * Event that carries a User; the constructor stores the reference it is given without a null
 * check.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages;

public sealed class UserStatusChanged : IEvent
{
    public UserStatusChanged(User user)
    {
        User = user;
    }

    public User User { get; }
}
