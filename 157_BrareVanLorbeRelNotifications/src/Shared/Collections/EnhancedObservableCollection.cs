using RalsaFen.Controls.Collections;

namespace LorbeRel.Application.Collections;

/// <summary>
/// Observable collection with range changes and removal by condition.
/// </summary>
public class EnhancedObservableCollection<T> : ObservableRangeCollection<T>
{
    public void RemoveAll(Func<T, bool> predicate) => RemoveRange(this.Where(predicate).ToList());
}
