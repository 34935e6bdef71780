using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

/// <summary>
/// This banner item carries the promotion it displays.
/// </summary>
internal sealed class PromotionBannerItemViewModel : DashboardBannerItemViewModel
{
    public PromotionDisplayModel Promotion { get; }
}
