/*
 * Registers a query on the pub/sub pipes at construction and unregisters it on Dispose. Each query
 * asks the provider for the link under a fresh one-second timeout.
 */
using System;
using System.Threading;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.UserData.Api;

namespace BrareVan.LorbeRel.Security.UserData;

/// Answers queries for the TrustPilot link.
internal class TrustPilotQueryHandler : IDisposable
{
    private readonly IUserTrustPilotProvider _trustPilotProvider;
    private readonly IQuery _query;
    private CancellationTokenSource? _tokenSource;

    public TrustPilotQueryHandler(IUserTrustPilotProvider trustPilotProvider, IQuery query)
    {
        _query = query;
        _trustPilotProvider = trustPilotProvider;
        _query.TryRegister<Security.Contracts.Messages.TrustPilot, string>(GetTrustPilotUrl);
    }

    private System.Threading.Tasks.Task<string> GetTrustPilotUrl(Security.Contracts.Messages.TrustPilot trustPilot)
    {
        // A new query cancels and disposes the previous token, which signals an earlier request
        // that is still running to stop.
        _tokenSource?.Cancel();
        _tokenSource?.Dispose();
        // The one-second timeout cancels the token by itself, even when no newer query arrives.
        _tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(1));
        return _trustPilotProvider.GetTrustPilotLink(_tokenSource.Token);
    }

    public void Dispose()
    {
        _query.Unregister<Security.Contracts.Messages.TrustPilot, string>();
        _tokenSource?.Dispose();
    }
}
