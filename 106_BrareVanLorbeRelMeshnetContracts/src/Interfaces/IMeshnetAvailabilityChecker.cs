/*
 * Contract for meshnet availability queries; two checks are async and two are synchronous.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Interfaces
{
    public interface IMeshnetAvailabilityChecker
    {
        Task<bool> IsAvailable();

        bool ShouldMeshnetBeShown();

        Task<bool> IsMeshnetDeprecated();

        bool IsFileSharingAvailable();
    }
}
