/*
 * Declares a bubbling routed event named IsLoadingChanged, registered with Loadable as its owner
 * type.
 */
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Controls;
internal static class Loadable
{
    public static readonly RoutedEvent IsLoadingChangedEvent = EventManager.RegisterRoutedEvent(
        "IsLoadingChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Loadable));
}
