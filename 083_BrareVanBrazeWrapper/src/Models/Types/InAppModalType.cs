using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Represents an imutable pop-up type.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct InAppModalType : IEquatable<InAppModalType>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Initializes a new instance of the <see cref="InAppModalType"/> struct.
    /// </summary>
    /// <param name="value">String representation of a modal type.</param>
    private InAppModalType(string value) => _value = value;

    /// <summary>
    /// Gets modal.
    /// </summary>
    public static InAppModalType Modal { get; } = new("modal");

    /// <summary>
    /// Gets fullscreen.
    /// </summary>
    public static InAppModalType Fullscreen { get; } = new("fullscreen");

    /// <summary>
    /// Creates a new instance of <see cref="InAppModalType"/> from string.
    /// </summary>
    /// <param name="value">String representation of the modal type.</param>
    /// <returns><see cref="InAppModalType"/>.</returns>
    public static InAppModalType FromString(string value)
        => value switch
        {
            "fullscreen" => Fullscreen,
            _ => Modal,
        };

    /// <summary>
    /// Convert to string.
    /// </summary>
    /// <returns>String value.</returns>
    public override string ToString() => _value;

    /// <summary>
    /// From <see cref="InAppModalType"/> to string.
    /// </summary>
    /// <param name="value">The pop-up type to convert.</param>
    public static implicit operator string(InAppModalType value) => value._value;
    /// <summary>
    /// Unlike its siblings, FromString never throws: anything other than exactly "fullscreen"
    /// becomes Modal. That includes null, an empty string and "FULLSCREEN". Parsing then converting
    /// back to a string is not lossless; for example "popup" comes back as "modal". A
    /// default(InAppModalType) holds null and equals neither Modal nor Fullscreen.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="InAppModalType"/>.</param>
    /// <param name="right">Right <see cref="InAppModalType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(InAppModalType left, InAppModalType right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="InAppModalType"/>.</param>
    /// <param name="right">Right <see cref="InAppModalType"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(InAppModalType left, InAppModalType right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is InAppModalType type && Equals(type);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(InAppModalType other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
