/*
 * Supplies the SIDs granted read-write access to the pipe: the given list when it has entries,
 * otherwise authenticated users and the local system. The choice is made on the first call and
 * then reused.
 */
using System.Security.Principal;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.Server;

/// <summary>
/// Default restrictions on pipes.
/// </summary>
public sealed class PipeAllow : IPipeAllow
{
    private readonly SecurityIdentifier[] allowedReadWrite;
    private readonly WellKnownSidType[] _defaultReadWrite;
    private SecurityIdentifier[]? allowedReadWriteNotEmpty;

    public PipeAllow(SecurityIdentifier[] allowedReadWrite)
    {
        this.allowedReadWrite = allowedReadWrite;
        this._defaultReadWrite = [WellKnownSidType.AuthenticatedUserSid, WellKnownSidType.LocalSystemSid];
    }

    public SecurityIdentifier[] GetAllowedReadWrite()
        => allowedReadWriteNotEmpty ??= allowedReadWrite.Length > 0 ? allowedReadWrite : _defaultReadWrite.ToSecurityIdentifiers();
}
