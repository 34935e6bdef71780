/*
 * A lookless banner control carrying one asynchronous command, ClickedCommand, for the theme
 * template keyed on this type to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

internal class SearchTabMeshnetInfoBanner : Control
{
    public static readonly DependencyProperty ClickedCommandProperty =
        DependencyProperty.Register(
            nameof(ClickedCommand),
            typeof(IAsyncRelayCommand),
            typeof(SearchTabMeshnetInfoBanner),
            new PropertyMetadata(null));

    /// <summary>
    /// Selects the theme style keyed on this type, which supplies the banner's template.
    /// </summary>
    static SearchTabMeshnetInfoBanner()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SearchTabMeshnetInfoBanner),
            new FrameworkPropertyMetadata(typeof(SearchTabMeshnetInfoBanner)));
    }

    public IAsyncRelayCommand ClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(ClickedCommandProperty);
        set => SetValue(ClickedCommandProperty, value);
    }
}
