using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.Contracts;

/// <summary>
/// Actively probes to decide whether the internet is reachable right now.
/// </summary>
public interface IProbingInternetConnectivityService
{
    /// <summary>
    /// Attempts to determine if we can connect to the Internet right now.
    /// </summary>
    Task<bool> IsConnectedToInternet();
}
