/*
 * Same shape as the dedicated IP setup banner: forwards heading, subheading, click command and
 * shown callback to the base and supplies no close callback.
 */
using System;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;
internal sealed class DedicatedServerSetUpBannerItemViewModel : DashboardBannerItemViewModel
{
    public DedicatedServerSetUpBannerItemViewModel(
        string id,
        string heading,
        string subHeading,
        ICommand clickCommand,
        Action<DashboardBannerItemViewModel> onShown)
        : base(id, heading, subHeading, clickCommand, onShown, null)
    {
    }
}
