namespace BrareVan.LorbeRel.Connection.Telio.Management;

/// <summary>
/// We have a couple of connections and reconnects in LorbeRel.
/// Indivually the same screen has to handle two connection states differently.
/// One particular such case is when having LorbeRel connected and enabling meshnet.
/// In that case, we do not want to reconfigure the adapter, if it found being already created.
/// Instead what has to happen is that Telio is used to refresh network (newly enabled meshnet).
/// </summary>
public enum AdapterCreationReason
{
    /// <summary>
    /// Tells EnsureCreateAdapter why the adapter is needed. With MeshnetEnable, an adapter that
    /// already exists is kept and the network is refreshed instead of being reconfigured.
    /// </summary>
    Startup,
    MeshnetEnable,
    ConnectionToExitNode,
    ConnectionToVpn
}
