namespace BrareVan.Liberation.Network.FirewallV2.NativeWrappers.Wrappers;

internal static class NetworkInterfaceWrapper
{
    /// <summary>
    /// The LUIDs of every adapter whose name or description is given (see NetworkInterfaceLuids).
    /// </summary>
    internal static ulong[] GetInterfaceLuidsFromNames(this string[] adapterNamesOrDescriptions) =>
        NetworkInterfaceLuids.GetInterfaceLuidsFromNames(adapterNamesOrDescriptions);
}
