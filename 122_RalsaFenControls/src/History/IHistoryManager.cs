/*
 * History contract: add entries, take the last entry back, test whether the history is empty, and
 * clear it.
 */
namespace RalsaFen.Controls.History;

public interface IHistoryManager
{
    object TakeLastEntry();

    void Add(object item);

    bool IsHistoryEmpty();

    void Clear();
}
