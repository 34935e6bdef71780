/*
 * Builds named-pipe identifiers under one shared versioned prefix, and each property builds a new
 * value on every access.
 */
using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Common;

internal static class PipeServerNames
{
    private static string PipesPrefix => "brarevan\\v1\\";
    public static PipePublicName LorbeRelServiceServer => new PipePublicName(PipesPrefix + "LorbeRelService\\Server");
    public static PipePublicName ThreatProtectionServiceServer => new PipePublicName(PipesPrefix + "ThreatProtectionService\\Server");

    /// <summary>
    /// This is the same text as ThreatProtectionServiceServer, but as a plain string.
    /// </summary>
    public static string ThreatProtectionServiceServerBaseName => PipesPrefix + "ThreatProtectionService\\Server";
}
