/*
 * A dashboard banner item for dedicated IP setup that passes its heading, subheading, click
 * command and shown callback to the base, with no close callback.
 */
using System;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;
internal sealed class DedicatedIpSetUpBannerItemViewModel : DashboardBannerItemViewModel
{
    public DedicatedIpSetUpBannerItemViewModel(
        string id,
        string heading,
        string subHeading,
        ICommand clickCommand,
        Action<DashboardBannerItemViewModel> onShown)
        : base(id, heading, subHeading, clickCommand, onShown, null)
    {
    }
}
