using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Push subscription states.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct PushSubscriptionState : IEquatable<PushSubscriptionState>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="PushSubscriptionState"/> struct.
    /// </summary>
    /// <param name="value">String representation of the subscription state.</param>
    private PushSubscriptionState(string value) => _value = value;

    /// <inheritdoc cref="PushSubscriptionState" />
    public static PushSubscriptionState OptedIn { get; } = new("opted_in");

    /// <inheritdoc cref="PushSubscriptionState" />
    public static PushSubscriptionState Subscribed { get; } = new("subscribed");

    /// <inheritdoc cref="PushSubscriptionState" />
    public static PushSubscriptionState Unsubscribed { get; } = new("unsubscribed");

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// Convert from enum to string.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    public static implicit operator string(PushSubscriptionState value) => value._value;

    /// <summary>
    /// This type has no FromString, so the three static instances are the only ones holding a
    /// value. The string values are the same as EmailSubscriptionState's, but the two types never
    /// compare equal to each other. Comparison is ordinal and case-sensitive. A
    /// default(PushSubscriptionState) holds null, so ToString returns null and it equals no named
    /// state.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <inheritdoc cref="EquatableStringStruct" />
    public static bool operator !=(PushSubscriptionState left, PushSubscriptionState right)
        => !(left == right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public static bool operator ==(PushSubscriptionState left, PushSubscriptionState right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is PushSubscriptionState state && Equals(state);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(PushSubscriptionState other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
