using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents immutable event name.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
internal readonly struct EventName : IEquatable<EventName>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Session start event name.
    /// </summary>
    public static EventName SessionStart { get; } = new("ss");

    /// <summary>
    /// Session end event name.
    /// </summary>
    public static EventName SessionEnd { get; } = new("se");

    /// <summary>
    /// Each event is identified only by its short code, and the equality, hash and string
    /// conversion all use that code. Two names given the same code would be indistinguishable, so
    /// every code added must be distinct from the others.
    /// </summary>
    public static EventName InAppMessageImpression { get; } = new("si");

    /// <summary>
    /// The codes are case-sensitive in comparison, so a code differing only by case counts as a
    /// separate event.
    /// </summary>
    public static EventName InAppMessageButtonClick { get; } = new("sbc");

    public static EventName SlideUpMessageClick { get; } = new("sc");

    public static EventName CustomEvent { get; } = new("ce");

    public static EventName PushClick { get; } = new("pc");

    public static EventName PushClickAction { get; } = new("ca");

    /// <summary>
    /// The content card events share a prefix, but nothing parses the prefix; each code is matched
    /// whole.
    /// </summary>
    public static EventName ContentCardImpression { get; } = new("cci");

    public static EventName ContentCardDismissal { get; } = new("ccd");

    public static EventName ContentCardControlImpression { get; } = new("ccic");

    public static EventName ContentCardClick { get; } = new("ccc");

    /// <summary>
    /// Initializes a new instance of the <see cref="EventName" /> struct.
    /// </summary>
    /// <param name="value">String representation of the event name.</param>
    private EventName(string value) => _value = value;

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// Implicit conversion to string from <see cref="EventName"/>.
    /// </summary>
    /// <param name="value">Event name that will be converted to string.</param>
    /// <returns>String representation of the value.</returns>
    public static implicit operator string(EventName value) => value._value;

    /// <summary>
    /// There is no FromString here, so only the named static instances carry a code, and callers
    /// cannot build names from free text. A default(EventName) holds null: converting it to string
    /// gives null, it matches no named event, and its hash is 0. PrintMembers returns false and
    /// adds nothing.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="EventName"/>.</param>
    /// <param name="right">Right <see cref="EventName"/>.</param>
    /// <returns>
    /// <c>true</c> if values and type of <see cref="left"/> and <see cref="right"/> doesn't match; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(EventName left, EventName right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="EventName"/>.</param>
    /// <param name="right">Right <see cref="EventName"/>.</param>
    /// <returns>
    /// <c>true</c> if values and type of <see cref="left"/> and <see cref="right"/> matches; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(EventName left, EventName right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is EventName name && Equals(name);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(EventName other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
