/*
 * Contract that asynchronously picks which featured product banner to show.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.FeaturedBanner.Banners;

namespace BrareVan.LorbeRel.Products.FeaturedBanner;

internal interface IBannerSelector
{
    Task<IFeaturedProductBanner> GetFeaturedProductBanner();
}
