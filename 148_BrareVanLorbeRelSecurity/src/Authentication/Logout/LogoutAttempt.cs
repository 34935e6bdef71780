/*
 * Event published when logout of a logged-in user begins, carrying the logout origin and the UTC
 * time the event was created.
 */
using System;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Messages.Settings;

namespace BrareVan.LorbeRel.Security.Authentication.Logout;

public class LogoutAttempt(LogoutOrigin logoutOrigin) : IBaseEvent
{
    public DateTime TimeStamp { get; } = DateTime.UtcNow;
    public LogoutOrigin LogoutOrigin { get; } = logoutOrigin;
}
