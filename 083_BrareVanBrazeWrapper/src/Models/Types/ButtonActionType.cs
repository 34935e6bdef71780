/*
 * Represents a fixed set of button action codes as a string-backed value type that converts
 * implicitly to the raw string. Each static property builds a new instance on every access.
 * Equality, hashing and both operators compare only the wrapped string, so two separately obtained
 * values of the same action are equal and work as dictionary keys.
 */
using System.Text;

namespace BrareVan.BrazeWrapper.Models.Types;

public readonly struct ButtonActionType : IEquatable<ButtonActionType>
{
    public static ButtonActionType None => new("NONE");

    public static ButtonActionType RedirectToUrl => new("REDIRECT_TO_URL");

    public static ButtonActionType DeepLink => new("DEEP_LINK");

    public static ButtonActionType CloseMessage => new("CLOSE_MESSAGE");

    public static ButtonActionType LogClick => new("LOG_CLICK");

    public static ButtonActionType RequestImmediateDataFlush => new("REQUEST_IMMEDIATE_DATA_FLUSH");

    public static ButtonActionType GoToPage => new("GO_TO_PAGE");

    /// <summary>
    /// Null in default(ButtonActionType), which then prints and converts as null; two default
    /// values still compare equal and hash to the same code.
    /// </summary>
    private readonly string _value;

    private ButtonActionType(string value) => _value = value;

    public override string ToString() => _value;

    public static implicit operator string(ButtonActionType value) => value._value;

    private bool PrintMembers(StringBuilder builder)
    {
        return false;
    }

    public static bool operator !=(ButtonActionType left, ButtonActionType right) => !left.Equals(right);

    public static bool operator ==(ButtonActionType left, ButtonActionType right) => left.Equals(right);

    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_value);

    public override bool Equals(object? obj) => obj is ButtonActionType other && Equals(other);

    public bool Equals(ButtonActionType other) => EqualityComparer<string>.Default.Equals(_value, other._value);
}
