using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Session;

namespace LorbeRel.Application.Services.Service;

/// <summary> The VPN service's current connection id, or with true its connection-flow id. </summary>
public class SessionManagerClient : ISessionManagerClient
{
    private readonly IQuerySource _queries;

    public SessionManagerClient(IQuerySource queries)
    {
        _queries = queries;
    }

    public Task<Guid> GetSession(bool isRotationStatisticsAllowed = false) =>
        _queries.Query<SessionGuidCurrent, Guid>(new SessionGuidCurrent(isRotationStatisticsAllowed),
            error => new InvalidOperationException("Session query failed", error.LastException), CancellationToken.None);
}
