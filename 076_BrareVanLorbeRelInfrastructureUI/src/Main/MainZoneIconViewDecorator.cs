/*
 * Exposes the view state of an icon data context and relays its property changes. Its view is an
 * empty placeholder from EmptyViewLocator. Once the base class reports the content resolved, it
 * subscribes to the data context's view state, re-raises each change under the same property name,
 * and unsubscribes on dispose.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

[SuppressMessage("Usage", "CA2213:Disposable fields should be disposed",
    Justification = "datacontext resolution and disposal done by owner MainZoneViewDecorator")]
public class MainZoneIconViewDecorator : ViewDecorator<EmptyProperties>, Lifecycle.IZoneState<MainZoneViewState>
{
    public MainZoneIconViewDecorator(Instance.IInstanceLocator<object> dataContextLocator)
        : base(default, new EmptyViewLocator(), dataContextLocator)
    {
    }

    /// <summary>
    /// Null when there is no content yet or when its data context does not hold a main zone view
    /// state.
    /// </summary>
    public MainZoneViewState ViewState => (Content?.DataContext as Lifecycle.IZoneState<MainZoneViewState>)?.ViewState;

    /// <summary>
    /// Passing string.Empty to the event manager subscribes to changes of every property, not just
    /// one.
    /// </summary>
    protected override void OnContentInstanceResolved() => PropertyChangedEventManager.AddHandler(ViewState, Handler, string.Empty);

    private void Handler(object sender, PropertyChangedEventArgs e) => NotifyOfPropertyChange(e.PropertyName);

    protected override void Dispose(bool disposing)
    {
        PropertyChangedEventManager.RemoveHandler(ViewState, Handler, string.Empty);
        base.Dispose(disposing);
    }
}
