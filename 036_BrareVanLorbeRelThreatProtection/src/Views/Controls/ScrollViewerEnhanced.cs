/*
 * A ScrollViewer that, on first load, stores its own scroll callback in ScrollTrigger and pushes
 * it through any binding so a bound source can call it. The callback resolves a view-aware object
 * to its view and queues a scroll to that element at idle dispatcher priority. An element not yet
 * loaded, or loaded with zero height, is scrolled to once its Loaded or SizeChanged event fires.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Scrolling;
using BrareVan.LorbeRel.Common.Extensions;
using System;
using System.Windows;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Controls;

public class ScrollViewerEnhanced : ScrollViewer
{
    public static readonly DependencyProperty ScrollTriggerProperty =
        DependencyProperty.Register(
            nameof(ScrollTrigger),
            typeof(Action<object>),
            typeof(ScrollViewerEnhanced),
            new PropertyMetadata(null));

    static ScrollViewerEnhanced()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewerEnhanced), new FrameworkPropertyMetadata(typeof(ScrollViewerEnhanced)));
    }

    public Action<object> ScrollTrigger
    {
        get => (Action<object>)GetValue(ScrollTriggerProperty);
        set => SetValue(ScrollTriggerProperty, value);
    }

    public ScrollViewerEnhanced()
    {
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ScrollTrigger = ScrollToItem;
        // Pushes the local callback to the bound source; without a binding this is null and
        // nothing happens.
        var originalBindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(this, ScrollTriggerProperty);
        originalBindingExpression?.UpdateSource();

        // Unsubscribing means the callback is published on the first load only.
        Loaded -= OnLoaded;
    }

    private void ScrollToItem(object item)
    {
        if (item is IViewAware viewAware)
        {
            object view = viewAware.GetView();
            EnqueueScroll(view).SafeIgnore();
        }
        else
        {
            EnqueueScroll(item).SafeIgnore();
        }
    }

    private async Task EnqueueScroll(object item)
    {
        // Anything that isn't a FrameworkElement, including a null view, is ignored.
        if (item is FrameworkElement element)
        {
            // Idle priority lets pending layout finish before the element's position is measured.
            await Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, () =>
            {
                if (element.IsLoaded)
                {
                    if (element.ActualHeight > 0)
                    {
                        ExecuteScroll(element);
                    }
                    else
                    {
                        element.SizeChanged += ScrollToElementOnSizeChanged;
                    }
                }
                else
                {
                    element.Loaded += ScrollToElementOnLoaded;
                }

                void ScrollToElementOnLoaded(object sender, RoutedEventArgs e)
                {
                    ExecuteScroll(element);
                    // One-shot handler; it removes itself after scrolling.
                    element.Loaded -= ScrollToElementOnLoaded;
                }

                void ScrollToElementOnSizeChanged(object sender, SizeChangedEventArgs e)
                {
                    ExecuteScroll(element);
                    element.SizeChanged -= ScrollToElementOnSizeChanged;
                }
            });
        }
    }

    private void ExecuteScroll(FrameworkElement target)
    {
        // The element's top relative to this viewer is added to the current offset: offset 200 and
        // element 150 below the top gives 350.
        var point = target.TranslatePoint(new Point(0, 0), this);
        ScrollToVerticalOffset(VerticalOffset + point.Y);
    }
}
