using RalsaFen.Controls.Collections;

namespace RalsaFen.Controls.Controls.DataStructures;

/// <summary>
/// The collection the list controls bind their items to.
/// </summary>
public class BindableCollection<T> : ObservableRangeCollection<T>
{
}
