using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BrareVan.DataStructure;

namespace BrareVan.BrazeWrapper.Models.Types;

/// <summary>
/// Possible genders of the user.
/// </summary>
[SuppressMessage(category: "Meziantou.Analyzer", checkId: "MA0097:A class that provides Comparison support should also implement the operators", Justification = "Use " + nameof(EquatableStringStruct) + " for this.")]
public readonly struct Gender : IEquatable<Gender>
{
    /// <summary>
    /// Value.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Gets male.
    /// </summary>
    public static Gender Male { get; } = new("m");

    /// <summary>
    /// Gets female.
    /// </summary>
    public static Gender Female { get; } = new("f");

    /// <summary>
    /// Gets other.
    /// </summary>
    public static Gender Other { get; } = new("o");

    /// <summary>
    /// Gets unknown.
    /// </summary>
    public static Gender Unknown { get; } = new("u");

    /// <summary>
    /// Gets not applicable.
    /// </summary>
    public static Gender NotApplicable { get; } = new("n");

    /// <summary>
    /// Gets prefer not to say.
    /// </summary>
    public static Gender PreferNotToSay { get; } = new("p");

    /// <summary>
    /// Initializes a new instance of the <see cref="Gender"/> struct.
    /// </summary>
    /// <param name="value">String representation of the gender.</param>
    private Gender(string value) => _value = value;

    /// <inheritdoc cref="EquatableStringStruct" />
    public override string ToString() => _value;

    /// <summary>
    /// Implicit conversion to string from <see cref="Gender"/>.
    /// </summary>
    /// <param name="value">Gender that will be converted to string.</param>
    /// <returns>String representation of the value.</returns>
    public static implicit operator string(Gender value) => value._value;

    /// <summary>
    /// The codes are single lowercase letters and are compared ordinally, so "M" does not equal
    /// Male. There is no parser, so only the six static instances carry a value. A default(Gender)
    /// holds null and is distinct from Unknown, whose code is "u". Its ToString and string
    /// conversion give null, and its hash is 0.
    /// </summary>
    private bool PrintMembers(System.Text.StringBuilder builder) => false;

    /// <summary>
    /// Is not equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="Gender"/>.</param>
    /// <param name="right">Right <see cref="Gender"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> not are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator !=(Gender left, Gender right)
        => !(left == right);

    /// <summary>
    /// Is equal operator.
    /// </summary>
    /// <param name="left">Left <see cref="Gender"/>.</param>
    /// <param name="right">Right <see cref="Gender"/>.</param>
    /// <returns>
    /// <c>true</c> if the values of <see cref="left"/> and <see cref="right"/> are considered equal; otherwise <c>false</c>.
    /// </returns>
    public static bool operator ==(Gender left, Gender right)
        => left.Equals(right);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    /// <inheritdoc cref="EquatableStringStruct" />
    public override bool Equals(object? obj)
        => obj is Gender gender && Equals(gender);

    /// <inheritdoc cref="EquatableStringStruct" />
    public bool Equals(Gender other)
        => EqualityComparer<string>.Default.Equals(_value, other._value);
}
