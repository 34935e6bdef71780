namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

/// <summary>
/// Wraps a single value of any type so events can carry a payload without a dedicated args class.
/// </summary>
public sealed class EventArgs<T> : EventArgs
{
    public EventArgs(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
