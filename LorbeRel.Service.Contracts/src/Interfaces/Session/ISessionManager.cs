using LorbeRel.Core.Models.Session;

namespace LorbeRel.Service.Contracts.Interfaces.Session;

/// <summary>Holds the session, connection and connection-flow ids of the service.</summary>
public interface ISessionManager
{
    Guid GetGuid(bool isConnection = false);

    Guid CreateNewGuid(bool isConnection = false);

    SessionValues GetFullSession();

    SessionValues ResetGuids(bool resetConnectionId = true, bool resetConnectionFlowId = false);
}
