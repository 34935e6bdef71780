namespace BrareVan.Liberation.OS.Routing;

/// <summary>
/// Looks up a per-adapter route manager by the adapter's name.
/// </summary>
public interface IRoutingManager
{
    IRoutingAdapterManager GetAdapter(string adapterName);
}
