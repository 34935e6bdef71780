/*
 * Lists the adapter kinds passed to ITelio.Start, with values 0 to 4.
 */
namespace DraviRel.Telio
{
    public enum TelioAdapterType
    {
        AdapterBoringTun,
        AdapterLinuxNativeTun,
        AdapterWireguardGoTun,
        AdapterWindowsNativeTun,
        Meshnet
    }
}
