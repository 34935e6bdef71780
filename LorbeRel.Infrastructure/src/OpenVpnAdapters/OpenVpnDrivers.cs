namespace LorbeRel.Infrastructure.OpenVpnAdapters;

internal static class OpenVpnDrivers
{
    public const string TapServiceName = "tap0901";
    public const string TapAdapterDescription = "TAP-Windows Adapter";
    public const string DcoServiceName = "ovpn-dco";

    public static string TapInfPath => Path.Combine(AppContext.BaseDirectory, "Drivers", "tap", "OemVista.inf");
}
