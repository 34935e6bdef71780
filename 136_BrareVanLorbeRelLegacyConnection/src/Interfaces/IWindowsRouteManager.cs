using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

/// <summary>
/// Interface that defines common meshnet operations
/// </summary>
public interface IWindowsRouteManager
{
    /// <summary>
    /// Returns weather meshnet route is set or not.
    /// </summary>
    Task<bool> IsRouteSetForMeshnet();

    /// <summary>
    /// Returns the routes added for meshnet.
    /// </summary>
    Task<RoutesApplied> GetAddedRoutesForMeshnet();
}
