/*
 * Event argument that carries one read-only value of any type.
 */
namespace BrareVan.LorbeRel.Connection.OpenVpn.Entities;

using System;

public sealed class EventArgs<T> : System.EventArgs
{
    public EventArgs(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
