/*
 * Walks every legacy entry and renames only the custom-DNS ones, dropping all others; values pass
 * through unchanged.
 */
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace LorbeRel.Service.Settings.Migration;

// Remaps the legacy custom-DNS keys: "CustomDnsServersEnabled" -> "CustomDns:IsEnabled" and the
// per-index "CustomDnsHosts<index>" -> "CustomDns:Hosts<index>" list rows.
internal class CustomDnsConfigKeyMapper : IMigrationKeyMapper
{
    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        foreach (var pair in all)
        {
            // The key must match exactly, case included. This key never starts with
            // CustomDnsHosts, so one entry yields at most one row.
            if (pair.Key == "CustomDnsServersEnabled")
            {
                yield return new KeyValuePair<string, string>("CustomDns:IsEnabled", pair.Value);
            }

            if (pair.Key.StartsWith("CustomDnsHosts"))
            {
                // For example, CustomDnsHosts0 becomes CustomDns:Hosts0; the index suffix is kept
                // as it is.
                yield return new KeyValuePair<string, string>(
                    pair.Key.Replace("CustomDnsHosts", "CustomDns:Hosts"),
                    pair.Value);
            }
        }
    }
}
