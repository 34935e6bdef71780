/*
 * Wraps an ECH configuration byte array in a record whose equality and hash code compare the
 * bytes' contents rather than the array reference.
 */
using System;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

internal sealed record JalnoTecEchConfig(byte[] Data)
{
    public bool Equals(JalnoTecEchConfig? other)
    {
        return other is not null && Data.AsSpan().SequenceEqual(other.Data);
    }

    public override int GetHashCode()
    {
        HashCode hash = default;
        hash.AddBytes(Data);
        return hash.ToHashCode();
    }
}
