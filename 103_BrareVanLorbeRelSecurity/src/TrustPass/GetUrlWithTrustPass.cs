/*
 * Query message carrying the page URL a TrustPass link is requested for.
 */
namespace BrareVan.LorbeRel.Security.TrustPass
{
    public record GetUrlWithTrustPass(string Url);
}
