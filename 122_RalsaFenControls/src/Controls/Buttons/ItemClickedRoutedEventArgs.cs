/*
 * Routed event arguments that carry the clicked item, passed in when the event is raised and
 * read-only afterwards.
 */
using System.Windows;

namespace RalsaFen.Controls.Controls.Buttons;

public class ItemClickedRoutedEventArgs : RoutedEventArgs
{
    public ItemClickedRoutedEventArgs(RoutedEvent routedEvent, object item) : base(routedEvent)
    {
        Item = item;
    }

    public object Item { get; }
}
