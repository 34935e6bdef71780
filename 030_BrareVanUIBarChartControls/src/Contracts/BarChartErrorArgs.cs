/*
 * Routed event arguments that carry the item involved in an error and its error message along with
 * the usual routed event data.
 */
namespace BrareVan.UI.BarChart.Controls.Contracts;

using System.Windows;

public class BarChartErrorArgs(RoutedEvent routedEvent, object source, object item, string error) : RoutedEventArgs(routedEvent, source)
{
    public object Item
    {
        get;
    } = item;

    public string Error
    {
        get;
    } = error;
}
