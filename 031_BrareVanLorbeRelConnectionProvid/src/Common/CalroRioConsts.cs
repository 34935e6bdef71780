/*
 * Holds the fixed CalroRio adapter defaults that the configuration builder falls back on.
 */
namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Common;

internal static class CalroRioConsts
{
    public const string InterfaceIp = "10.3.0.2";
    public const string GatewayIp = "10.3.0.1";
    public const string AdapterName = "CalroRio";
    /// <summary>
    /// Each read creates a new array, so a caller that edits the result leaves the defaults
    /// unchanged.
    /// </summary>
    public static string[] DefaultDnsHosts => ["203.0.113.10", "203.0.113.11"];
    public const int DefaultPort = 443;
}
