/*
 * Holds the matching rules for one deep-link handler type: an action name and optional required
 * key/value pairs. It also carries the flags FocusMainWindow (default true), IgnoreValidation and
 * ProcessOnUiThread. CanHandle accepts a link only when its action matches the stored action,
 * ignoring case. For every required pair, the link must also return at least one value for that
 * key equal to the required value, ignoring case. Pairs are added fluently, and pairs that share a
 * key must all be met.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Registration;

public class DeepLinkHandlerRegistration
{
    private readonly string _action;
    /// <summary>
    /// Duplicates are kept, and the order of pairs does not change the result because every pair
    /// must match.
    /// </summary>
    private readonly List<(string, string)> _requiredParameters = new();

    public bool FocusMainWindow { get; set; } = true;

    public DeepLinkHandlerRegistration(Type type, string action)
    {
        // Both arguments are required; a null action or type throws before any field is set.
        ArgumentNullException.ThrowIfNull(action);
        ArgumentNullException.ThrowIfNull(type);
        _action = action;
        Type = type;
    }

    public bool IgnoreValidation { get; set; }

    public bool ProcessOnUiThread { get; set; }

    public Type Type { get; }

    /// <summary>
    /// Adds a pair and returns this instance so calls can chain; for example, ("mode","a") and
    /// ("mode","b") together need a link carrying both values for mode.
    /// </summary>
    public DeepLinkHandlerRegistration WithRequiredParameter(string key, string value)
    {
        _requiredParameters.Add((key, value));
        return this;
    }

    internal bool CanHandle(DeepLink deepLink)
    {
        if (!string.Equals(deepLink.Action, _action, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // With no required pairs, a matching action alone is enough.
        if (_requiredParameters.Count == 0)
        {
            return true;
        }

        foreach ((var key, var requiredValue) in _requiredParameters)
        {
            var parameterValues = deepLink.GetParameters(key);
            // A key with no values rejects the link at once.
            if (parameterValues.Length == 0)
            {
                return false;
            }

            if (!parameterValues.Any(parameterValue => string.Equals(parameterValue, requiredValue, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
        }

        return true;
    }
}
