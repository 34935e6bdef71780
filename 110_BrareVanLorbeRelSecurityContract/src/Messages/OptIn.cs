/*
 * Mutable opt-in record whose equality is by value across all six properties, with a hash built
 * from the same fields.
 */
using System;

namespace BrareVan.LorbeRel.Security.Contracts.Messages;

public class OptIn
{
    public Uri? Endpoint { get; set; }
    public string? UserName { get; set; }
    public string? Password { get; set; }
    public DateTime IssuedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public string? AppUserId { get; set; }

    /// <summary>
    /// Any object that is not an OptIn, including null, is unequal; the strings and the Uri compare
    /// through their own Equals.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (obj is not OptIn other)
        {
            return false;
        }

        return Equals(this.Endpoint, other.Endpoint) &&
            Equals(this.UserName, other.UserName) &&
            Equals(this.Password, other.Password) &&
            Equals(this.IssuedAt, other.IssuedAt) &&
            Equals(this.ExpiresAt, other.ExpiresAt) &&
            Equals(this.AppUserId, other.AppUserId);
    }

    /// <summary>
    /// Uses the same six fields as Equals, so equal instances share a hash; add any new property to
    /// both.
    /// </summary>
    public override int GetHashCode() =>
        (this.Endpoint, this.UserName, this.Password, this.IssuedAt, this.ExpiresAt, this.AppUserId).GetHashCode();
}
