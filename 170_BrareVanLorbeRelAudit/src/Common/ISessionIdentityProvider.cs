/*
 * Contract that supplies a session identifier as a Guid.
 */
using System;

namespace BrareVan.LorbeRel.Audit.Common;

public interface ISessionIdentityProvider
{
    Guid GetSessionId();
}
