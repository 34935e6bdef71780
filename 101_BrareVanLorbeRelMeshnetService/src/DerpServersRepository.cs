/*
 * Keeps one array of IP addresses in memory; SetDerpServers replaces it whole, CleanDerpServers
 * resets it to empty, and readers get the held array or its first entries.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class DerpServersRepository : IDerpServersRepository
{
    #region Variables

    private IPAddress[] _derpServers = Array.Empty<IPAddress>();

    #endregion

    #region Methods

    public void SetDerpServers(IPAddress[] derpServers)
    {
        _derpServers = derpServers;
    }

    public IPAddress[] GetAll()
    {
        return _derpServers;
    }

    public IPAddress[] Get(int count)
    {
        // Take clamps the count: zero or a negative count gives an empty array, and a count above
        // the length gives every address.
        return _derpServers.Take(count).ToArray();
    }

    public void CleanDerpServers()
    {
        _derpServers = Array.Empty<IPAddress>();
    }

    #endregion
}
