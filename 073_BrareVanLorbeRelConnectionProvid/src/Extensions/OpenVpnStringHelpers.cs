/*
 * Masks management messages that contain the username or password marker. Everything after the
 * first marker is cut off and replaced by a placeholder; messages without the marker come back
 * unchanged.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;

internal static class OpenVpnStringHelpers
{
    private const string UsernameMessagePart = "username 'Auth'";
    private const string PasswordMessagePart = "password 'Auth'";
    private const string ReplacedStringPlaceholder = "[...]";

    internal static string HideUsernameIfExists(this string message)
    {
        if (!message.Contains(UsernameMessagePart))
        {
            return message;
        }

        return ReplaceSecret(message, UsernameMessagePart);
    }

    internal static string HidePasswordIfExists(this string message)
    {
        if (!message.Contains(PasswordMessagePart))
        {
            return message;
        }

        return ReplaceSecret(message, PasswordMessagePart);
    }

    private static string ReplaceSecret(string message, string messagePartToMatch)
    {
        var indexOfMatch = message.IndexOf(messagePartToMatch, StringComparison.Ordinal);
        // Example: "SENT username 'Auth' xyz ok" becomes "SENT " + "username 'Auth'" + " " +
        // "[...]", that is "SENT username 'Auth' [...]". Text after the marker is dropped.
        return message[..indexOfMatch] + messagePartToMatch + " " + ReplacedStringPlaceholder;
    }
}
