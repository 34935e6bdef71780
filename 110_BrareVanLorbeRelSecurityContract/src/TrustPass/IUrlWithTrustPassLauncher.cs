/*
 * Two contracts: one builds a URI from an initial page URL with a trust pass added, the other
 * opens a URL with a trust pass.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.TrustPass
{
    public interface ITrustPassUrlProvider
    {
        Task<System.Uri> GetUrlWithTrustPass(string initialPageUrl);
    }

    public interface IUrlWithTrustPassLauncher
    {
        Task OpenUrlWithTrustPass(string url);
    }
}
