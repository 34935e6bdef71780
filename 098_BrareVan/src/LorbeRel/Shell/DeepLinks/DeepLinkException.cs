/*
 * Wraps a failure from one deep link action, keeping the original exception as inner and tagging
 * Data with a feature label.
 */
using System;

namespace BrareVan.LorbeRel.Shell.DeepLinks;

public sealed class DeepLinkException : Exception
{
    public DeepLinkException(string action, Exception innerException)
        : base($"Failed to handle deeplink '{action}'", innerException)
    {
        Data["Feature"] = "infrastructure-host";
    }
}
