using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Email subscription states.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct EmailSubscriptionState : IEquatable<EmailSubscriptionState>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="EmailSubscriptionState"/> struct.
    /// </summary>
    /// <param name="value">String representation of the subscription state.</param>
    private EmailSubscriptionState(string value) => _value = value;

    /// <inheritdoc cref="EmailSubscriptionState" />
    public static EmailSubscriptionState OptedIn { get; } = new("opted_in");

    /// <inheritdoc cref="EmailSubscriptionState" />
    public static EmailSubscriptionState Subscribed { get; } = new("subscribed");

    /// <inheritdoc cref="EmailSubscriptionState" />
    public static EmailSubscriptionState Unsubscribed { get; } = new("unsubscribed");

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// Convert from enum to string.
    /// </summary>
    /// <param name="value">The value to convert.</param>
    public static implicit operator string(EmailSubscriptionState value) => value._value;

    /// <summary>
    /// This type has no FromString, so the three static instances are the only ones with a value.
    /// Equality compares the string ordinally, so case matters. A default(EmailSubscriptionState)
    /// holds null: ToString gives null, it equals no named state, and its hash is 0. The values are
    /// the same as PushSubscriptionState's, but the two types never compare equal to each other.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <inheritdoc cref="EquatableStringStruct" />
    public static bool operator !=(EmailSubscriptionState left, EmailSubscriptionState right)
        => !(left == right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public static bool operator ==(EmailSubscriptionState left, EmailSubscriptionState right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is EmailSubscriptionState state && Equals(state);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(EmailSubscriptionState other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
