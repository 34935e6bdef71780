/*
 * Base for dashboard banners: it holds fixed text and an optional click command, and wraps the
 * shown and close callbacks as relay commands that pass this banner to them.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal abstract class DashboardBannerItemViewModel
{
    protected DashboardBannerItemViewModel(
        string id,
        string heading,
        string subHeading,
        ICommand? clickCommand,
        Action<DashboardBannerItemViewModel> onShown,
        Action<DashboardBannerItemViewModel>? onClose)
    {
        Id = id;
        Heading = heading;
        SubHeading = subHeading;
        ClickCommand = clickCommand;

        ShownCommand = new RelayCommand(() => onShown(this));

        // CloseCommand is always created, but it does nothing when onClose is null; IsClosable
        // reports which of the two cases applies.
        IsClosable = onClose is not null;
        CloseCommand = new RelayCommand(() => onClose?.Invoke(this));
    }

    public string Id { get; }

    public string Heading { get; }

    public string SubHeading { get; }

    public ICommand? ClickCommand { get; }

    public IRelayCommand ShownCommand { get; }

    public bool IsClosable { get; }

    public IRelayCommand CloseCommand { get; }
}
