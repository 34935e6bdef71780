using System;

namespace BrareVan.Communication.Ipc.Routing.Server;

/// <summary>How a routed server presents itself to discovery.</summary>
[Flags]
public enum MelranexGrpcServerType
{
    None = 0,
    /// <summary>Hosted by a client process to receive its notifications.</summary>
    Client = 1,
    /// <summary>Serves on a name derived from what it serves.</summary>
    NamedServer = 2,
    /// <summary>Answers which interfaces it implements.</summary>
    IdentifiableServer = 4,
}
