/*
 * A lookless link-devices banner carrying one asynchronous command, ClickedCommand, for the theme
 * template keyed on this type to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

internal class SearchTabMeshnetLinkDevicesBanner : Control
{
    public static readonly DependencyProperty ClickedCommandProperty =
        DependencyProperty.Register(
            nameof(ClickedCommand),
            typeof(IAsyncRelayCommand),
            typeof(SearchTabMeshnetLinkDevicesBanner),
            new PropertyMetadata(null));

    /// <summary>
    /// Selects the theme style keyed on this type, which supplies this banner's template.
    /// </summary>
    static SearchTabMeshnetLinkDevicesBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SearchTabMeshnetLinkDevicesBanner),
            new FrameworkPropertyMetadata(typeof(SearchTabMeshnetLinkDevicesBanner)));
    }

    public IAsyncRelayCommand ClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(ClickedCommandProperty);
        set => SetValue(ClickedCommandProperty, value);
    }
}
