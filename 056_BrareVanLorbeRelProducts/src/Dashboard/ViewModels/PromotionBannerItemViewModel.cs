/*
 * A dashboard banner built from a promotion, using the dashboard-specific title and description
 * when set and the general ones when they are null, and exposing the promotion itself; unlike the
 * setup banners it passes a close callback.
 */
using System.Windows.Input;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal sealed class PromotionBannerItemViewModel : DashboardBannerItemViewModel
{
    public PromotionBannerItemViewModel(
        string id,
        PromotionDisplayModel promotion,
        ICommand openCommand,
        Action<DashboardBannerItemViewModel> onShown,
        Action<DashboardBannerItemViewModel> onClosed)
        : base(id, promotion.DashboardTitle ?? promotion.Title, promotion.DashboardDescription ?? promotion.Description, openCommand, onShown, onClosed)
    {
        Promotion = promotion;
    }

    public PromotionDisplayModel Promotion { get; }
}
