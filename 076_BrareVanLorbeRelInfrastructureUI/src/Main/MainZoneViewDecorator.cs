/*
 * Wraps a main zone tab's content view and pairs it with an icon decorator that supplies the tab's
 * icon, state, availability and tooltip. Changes to the icon state pass from the view state
 * through the icon decorator to this decorator, keeping the same property names. Zone activation
 * reattaches that relay, then initializes and activates the icon decorator. Deactivation
 * deactivates it and detaches the relay. Tab icon clicks and activation with arguments go to the
 * content's data context when it implements the matching interface; otherwise they complete at
 * once.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using WpfControls = System.Windows.Controls;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

[SuppressMessage("Usage", "CA2213:Disposable fields should be disposed",
    Justification = "datacontext resolution and disposal done by owner MainZoneViewDecorator")]
public class MainZoneViewDecorator
    : ViewDecorator<MainZoneViewProperties>,
    Lifecycle.IMainZoneTabIconClickAware,
    Lifecycle.IActivateWithArgsAware,
    Lifecycle.IZoneActivateAware,
    Lifecycle.IZoneDeactivateAware,
    Lifecycle.IZoneState<MainZoneViewState>
{
    private readonly MainZoneIconViewDecorator _iconViewDecorator;

    public MainZoneViewDecorator(MainZoneViewProperties properties, in Navigation.NavigationOptions navigationOptions, Instance.IInstanceLocator<FrameworkElement> viewLocator, Instance.IInstanceLocator<object> dataContextLocator, MainZoneIconViewDecorator iconViewDecorator)
        : base(properties, viewLocator, dataContextLocator)
    {
        _iconViewDecorator = iconViewDecorator;
        NavigationOptions = navigationOptions;
        // Subscribing here lets icon changes reach the tab even before the first zone activation;
        // string.Empty listens to every property.
        PropertyChangedEventManager.AddHandler(_iconViewDecorator, OnIconViewDecoratorPropertyChanged, string.Empty);
    }

    private void OnIconViewDecoratorPropertyChanged(object sender, PropertyChangedEventArgs e) => NotifyOfPropertyChange(e.PropertyName);

    public Navigation.NavigationOptions NavigationOptions { get; }

    public MainZoneViewState ViewState => _iconViewDecorator.ViewState;

    /// <summary>
    /// When no view state exists, these fall back to icon None and state None (a new
    /// MainZoneViewState starts at State.Default instead), available true and an empty tooltip.
    /// </summary>
    public RalsaFen.Controls.Controls.Icons.IconTypes IconType => _iconViewDecorator.ViewState?.IconType ?? RalsaFen.Controls.Controls.Icons.IconTypes.None;

    public RalsaFen.Controls.Controls.State State => _iconViewDecorator.ViewState?.State ?? RalsaFen.Controls.Controls.State.None;

    public bool Available => _iconViewDecorator.ViewState?.Available ?? true;

    public string ToolTipText => _iconViewDecorator.ViewState?.ToolTipText ?? string.Empty;

    public Task OnMainZoneTabIconClick(CancellationToken ct) =>
        (Content?.DataContext as Lifecycle.IMainZoneTabIconClickAware)?.OnMainZoneTabIconClick(ct) ?? Task.CompletedTask;

    public Task OnActivateWith(Navigation.NavigationRequest arguments, CancellationToken ct) =>
        (Content.DataContext as Lifecycle.IActivateWithArgsAware)?.OnActivateWith(arguments, ct) ?? Task.CompletedTask;

    public async Task OnZoneActivate(CancellationToken ct)
    {
        // Removing first keeps exactly one subscription, because the constructor or an earlier
        // activation may already have subscribed. Without it, each activation would add another
        // handler and raise every change once more.
        PropertyChangedEventManager.RemoveHandler(_iconViewDecorator, OnIconViewDecoratorPropertyChanged, string.Empty);
        PropertyChangedEventManager.AddHandler(_iconViewDecorator, OnIconViewDecoratorPropertyChanged, string.Empty);
        await _iconViewDecorator.OnInitialize(ct);
        await _iconViewDecorator.OnActivate(ct).ConfigureAwait(false);
    }

    public async Task OnZoneDeactivate(CancellationToken ct)
    {
        await _iconViewDecorator.OnDeactivate(ct);
        // After deactivation the tab stops forwarding icon changes until the zone is activated
        // again.
        PropertyChangedEventManager.RemoveHandler(_iconViewDecorator, OnIconViewDecoratorPropertyChanged, string.Empty);
    }
}
