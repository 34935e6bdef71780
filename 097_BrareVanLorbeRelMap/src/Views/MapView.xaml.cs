/*
 * Shows the map with an image chosen for the current theme. The image is applied at initialization
 * and again on each Loaded. A theme handler is registered on Loaded and removed on Unloaded, so a
 * reloaded view subscribes again and catches any theme change it missed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using RalsaFen.Controls.Markup;
using RalsaFen.Controls.Theming;
using BrareVan.LorbeRel.Map.Services;

namespace BrareVan.LorbeRel.Map.Views;

public partial class MapView : UserControl
{
    public MapView()
    {
        InitializeComponent();
    }

    protected override void OnInitialized(EventArgs e)
    {
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;

        ApplyMapImage(ThemeChangedManager.CurrentTheme);
        base.OnInitialized(e);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Register typed theme handler so the image updates on theme change
        ThemeChangedManager.AddHandlerTyped(this, OnThemeChanged);
        ApplyMapImage(ThemeChangedManager.CurrentTheme);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ThemeChangedManager.RemoveViewHandlers(this);
    }

    private Task OnThemeChanged(Theme theme)
    {
        ApplyMapImage(theme);
        return Task.CompletedTask;
    }

    private void ApplyMapImage(Theme theme)
    {
        var mapImage = MapImageProvider.Get(theme);
        // When the provider returns no image for this theme, the previous image stays.
        if (mapImage != null)
        {
            MapControl.MapImage = mapImage;
        }
    }
}
