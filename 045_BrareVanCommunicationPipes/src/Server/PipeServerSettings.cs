/*
 * Mutable server settings: the public pipe name, the SIDs allowed read-write access (empty by
 * default), the serve timeout and the pipe timeouts, with the last two starting from library
 * defaults.
 */
using System.Security.Principal;
using BrareVan.Communication.Pipes.Factory;

namespace BrareVan.Communication.Pipes.Server;

/// <summary>
/// Server settings.
/// </summary>
public sealed class PipeServerSettings
{
    public PipePublicName ServerNamePublic { get; set; }

    public SecurityIdentifier[] AllowedReadWrite { get; set; } = [];

    public TimeSpan ServeTimeout { get; set; } = PipeStreamConfig.ServerServeDefaultTimeout;

    public PipeTimeouts Timeouts { get; set; } = PipeTimeouts.DefaultServer;
}
