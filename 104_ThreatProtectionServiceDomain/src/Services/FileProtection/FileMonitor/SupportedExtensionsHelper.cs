/*
 * Splits a comma-separated extension list into exact names and wildcard patterns, then tells
 * whether a given extension matches either set. SetSupportedExtensions must run before
 * IsExtensionSupported, and each call replaces the lists from the previous call. Lookups try the
 * exact list first and fall back to regex matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ThreatProtectionService.Core.Interfaces.FileMonitor;

namespace ThreatProtectionService.Domain.Services.FileProtection.FileMonitor;

// This class is NonReentrant. Ex. caller has to synchronize access.
public class SupportedExtensionsHelper : ISupportedExtensionsHelper
{
    private string[] _allSupportedExtensions = [];
    private readonly List<string> _simpleExtensions = new List<string>();
    private readonly List<string> _expressionExtensions = new List<string>();

    public void SetSupportedExtensions(string supportedExtensions)
    {
        _simpleExtensions.Clear();
        _expressionExtensions.Clear();
        // Entries are not trimmed, so spaces around commas stay part of an entry. An empty input
        // yields one empty entry, which goes to the exact list.
        _allSupportedExtensions = supportedExtensions.ToLower().Split(',');

        for (int i = 0; i < _allSupportedExtensions.Length; i++)
        {
            if (_allSupportedExtensions[i].Contains('?') || _allSupportedExtensions[i].Contains('*'))
            {
                // Example: "do?" becomes "^do.$" and "*x" becomes "^.*x$". Other regex
                // metacharacters in an entry pass through unescaped.
                _allSupportedExtensions[i] = _allSupportedExtensions[i].Replace("*", ".*").Replace('?', '.');
                _allSupportedExtensions[i] = "^" + _allSupportedExtensions[i] + "$";
                _expressionExtensions.Add(_allSupportedExtensions[i]);
            }
            else
            {
                _simpleExtensions.Add(_allSupportedExtensions[i]);
            }
        }
    }

    public bool IsExtensionSupported(string extension)
    {
        // Every dot is removed, not just a leading one, so ".tar.gz" is looked up as "targz".
        extension = extension.Replace(".", string.Empty);
        extension = extension.ToLower();
        if (_simpleExtensions.Contains(extension))
        {
            return true;
        }

        // When there are no patterns, this returns before any regex work.
        if (_expressionExtensions.Count == 0)
        {
            return false;
        }

        return _expressionExtensions.Any(expression => Regex.IsMatch(extension, expression));
    }
}
