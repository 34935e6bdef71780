/*
 * Builds a small snapshot of a user's login state, email and two subscription expirations, and
 * turns it into JSON text and back. From fills the snapshot from a User, taking each expiration
 * from the first subscription whose service name matches. Deserialize turns a JSON null result and
 * malformed JSON into UserContextStateDeserializationException, so callers can handle a single
 * exception type. LoggedOut is a fixed instance with no expirations and an empty email.
 */
using System;
using System.Linq;
using System.Text.Json;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

public sealed record UserContextStateValue(
    bool IsLoggedIn,
    DateTime? ThreatProtectionExpiration,
    DateTime? VpnExpiration,
    string Email
)
{
    public const string Key = "user!.context";

    private const string ThreatProtectionSubscriptionName = "Threat Protection";
    private const string VpnSubscriptionName = "Vpn";

    /// <summary>
    /// A null Email argument becomes an empty string, so the property never holds null when it is
    /// set through the constructor.
    /// </summary>
    public string Email { get; init; } = Email ?? string.Empty;

    public static readonly UserContextStateValue LoggedOut = new(
        IsLoggedIn: false,
        ThreatProtectionExpiration: null,
        VpnExpiration: null,
        Email: string.Empty
    );

    public static UserContextStateValue From(
        User user
    )
    {
        // Each expiration is null when the user has no subscription with that name.
        return new UserContextStateValue(
            IsLoggedIn: user.IsLoggedIn(),
            ThreatProtectionExpiration: ExpirationOf(user.Subscriptions, ThreatProtectionSubscriptionName),
            VpnExpiration: ExpirationOf(user.Subscriptions, VpnSubscriptionName),
            Email: user.Email
        );
    }

    public string Serialize()
    {
        return JsonSerializer.Serialize(this);
    }

    public static UserContextStateValue Deserialize(
        string value
    )
    {
        try
        {
            // The JSON text "null" deserializes to null, and that case is turned into the custom
            // exception.
            return JsonSerializer.Deserialize<UserContextStateValue>(value)
                   ?? throw new UserContextStateDeserializationException(
                       "User context state value deserialized to null."
                   );
        }
        catch (JsonException ex)
        {
            // Only a JsonException is wrapped here; any other exception passes through unchanged.
            throw new UserContextStateDeserializationException(
                "User context state value is not valid JSON.",
                ex
            );
        }
    }

    private static DateTime? ExpirationOf(
        Subscription[] subscriptions,
        string subscriptionName
    )
    {
        // The names match case-insensitively, so "vpn" matches "Vpn", and when several
        // subscriptions match, the first one wins.
        return subscriptions
            .FirstOrDefault(s => string.Equals(s.ServiceName, subscriptionName, StringComparison.OrdinalIgnoreCase))
            ?.ExpirationDate;
    }
}
