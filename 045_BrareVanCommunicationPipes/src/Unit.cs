/*
 * A stateless value for places that need a type but carry no data; every Unit equals every other
 * and hashes to 0.
 */
namespace BrareVan.Communication.Pipes;

public readonly struct Unit : IEquatable<Unit>
{
    public static readonly Unit Default = new Unit();

    /// <summary>
    /// With no members the text is "Unit { }": "Unit", then " { ", no extra space because
    /// PrintMembers returns false, then "}".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("Unit");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    private bool PrintMembers(System.Text.StringBuilder builder)
    {
        return false;
    }

    public static bool operator !=(Unit left, Unit right)
    {
        return !(left == right);
    }

    public static bool operator ==(Unit left, Unit right)
    {
        return left.Equals(right);
    }

    public override int GetHashCode()
    {
        return 0;
    }

    public override bool Equals(object? obj)
    {
        return obj is Unit other && Equals(other);
    }

    /// <summary>
    /// There are no fields to compare, so any two values are equal.
    /// </summary>
    public bool Equals(Unit other)
    {
        return true;
    }
}
