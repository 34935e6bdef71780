/*
 * Storage contract for history entries, with Add, Pop, Peek, Count and Clear.
 */
namespace RalsaFen.Controls.History;

public interface IHistoryRepository
{
    void Clear();

    object Pop();

    object Peek();
    
    void Add(object item);

    int Count();
}
