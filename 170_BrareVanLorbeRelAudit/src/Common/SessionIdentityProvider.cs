/*
 * Makes one random Guid per instance and returns that same value on every call.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Common;

internal class SessionIdentityProvider : ISessionIdentityProvider
{
    private readonly Guid _sessionId = Guid.NewGuid();

    public Guid GetSessionId()
    {
        return _sessionId;
    }
}
