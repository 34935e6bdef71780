using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

/// <summary>The VPN service's server pipe (the same name 036 and 042 use).</summary>
internal static class PipeServerNames
{
    public static PipePublicName LorbeRelServiceServer => new("brarevan\\v1\\LorbeRelService\\Server");
}
