/*
 * Keeps navigation history in the injected repository and guards Add, TakeLastEntry and
 * IsHistoryEmpty with one lock. TakeLastEntry pops the newest entry and returns it as an
 * IBreadcrumb. If the result has no parent crumb, it also clears the repository, so stepping back
 * to a root drops all remaining history. A popped entry that is not an IBreadcrumb counts as null
 * and clears history too.
 */
using System.Windows.Controls;
using RalsaFen.Controls.History;

namespace RalsaFen.Controls.Controls.Navigation;

/// <summary>
/// <see cref="RalsaFen.Controls.Controls.Navigation.BreadcrumbControl"/>'s  history manager, to keep track of navigation in the <see cref="RalsaFen.Controls.Controls.Navigation.BreadcrumbControl"/>'s control.
/// </summary>
public class BreadcrumbHistoryManager : IHistoryManager
{
    private readonly IHistoryRepository _repository;
    private object _lock = new();

    public BreadcrumbHistoryManager(IHistoryRepository repository)
    {
        _repository = repository;
    }

    /// <inheritdoc/>
    public object? TakeLastEntry()
    {
        lock (_lock)
        {
            // Entries that are not IBreadcrumb come out as null here.
            var breadcrumb = _repository.Pop() as IBreadcrumb;
            ClearHistoryOnRootBreadcrumbEntry(breadcrumb);
            return breadcrumb;
        }
    }

    /// <inheritdoc/>
    public void Add(object item)
    {
        lock (_lock)
        {
            // Null items are ignored rather than stored.
            if (item is not null)
            {
                _repository.Add(item);
            }
        }
    }

    /// <inheritdoc/>
    public void Clear()
    {
        _repository.Clear();
    }

    /// <inheritdoc/>
    public bool IsHistoryEmpty()
    {
        lock (_lock)
        {
            return _repository.Count() == 0;
        }
    }

    private void ClearHistoryOnRootBreadcrumbEntry(IBreadcrumb? breadcrumb)
    {
        // A null breadcrumb and a root crumb both clear the repository.
        if (breadcrumb?.ParentCrumb is null)
        {
            _repository.Clear();
        }
    }
}
