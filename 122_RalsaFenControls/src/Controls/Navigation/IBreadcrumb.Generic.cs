/*
 * A breadcrumb that also exposes a collection raising change notifications; it is covariant in T.
 */
namespace RalsaFen.Controls.Controls.Navigation;

using System.Collections.Specialized;

public interface IBreadcrumb<out T> : IBreadcrumb
    where T : INotifyCollectionChanged
{
    T Collection { get; }
}
