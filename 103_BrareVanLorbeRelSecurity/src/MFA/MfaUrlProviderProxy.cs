/*
 * Fulfils IMfaUrlProvider by sending a GetMfaUrl query through the pub/sub query source and
 * returning the Uri that comes back.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Mfa;

namespace BrareVan.LorbeRel.Security.MFA;

public class MfaUrlProviderProxy : IMfaUrlProvider
{
    private readonly IQuerySource _queries;
    public MfaUrlProviderProxy(IQuerySource queries) => _queries = queries;

    /// <summary>
    /// The error lambda hands over the error's LastException; with CancellationToken.None, callers
    /// cannot cancel the wait.
    /// </summary>
    public Task<Uri> GetMfaUrl(MFADeepLinkType type) =>
        _queries.Query<GetMfaUrl, Uri>(new GetMfaUrl(type), err => err.LastException, CancellationToken.None);
}
