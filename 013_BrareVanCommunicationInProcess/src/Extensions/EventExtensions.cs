/*
 * Takes the queued events whose predicate accepts a message out of the list and returns them.
 */
namespace BrareVan.Communication.InProcess.Extensions;

internal static class EventExtensions
{
    internal static IBaseEvent[] WhereIsFit(this List<EventMaybe> list, IBaseEvent message)
    {
        // Materialized first so the list is not modified while being filtered; each Remove drops
        // one equal entry.
        var selected = list.Where(c => c.Condition(message)).ToArray();
        foreach (var item in selected)
        {
            list.Remove(item);
        }

        return selected.Select(c => c.Notification).ToArray();
    }
}
