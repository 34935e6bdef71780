/*
 * Event published at the end of logout handling for a logged-in user, with its origin and the UTC
 * time the event was created.
 */
using System;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Messages.Settings;

namespace BrareVan.LorbeRel.Security.Authentication.Logout;

public class LogoutSuccess(LogoutOrigin logoutOrigin) : IBaseEvent
{
    public DateTime TimeStamp { get; } = DateTime.UtcNow;
    public LogoutOrigin LogoutOrigin { get; } = logoutOrigin;
}
