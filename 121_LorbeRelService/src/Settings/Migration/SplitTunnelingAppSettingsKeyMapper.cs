using System;
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Settings.Migration;

// Per-user mapper for the legacy split tunneling keys: IsEnabled, Mode and the split-tunneled
// applications. The schema names are written literally.
internal sealed class SplitTunnelingAppSettingsKeyMapper : IMigrationKeyMapper
{
    private const string Section = "SplitTunneling";
    private const string LegacyIsEnabledKey = "IsSplitTunnelingEnabled";
    private const string LegacyModeKey = "SplitTunnelingMode";
    private const string LegacyAppsPrefix = "SplitTunnelingApps:";

    private static readonly string[] _appProperties =
    {
        "Name",
        "DisplayName",
        "Path",
        "StartupArgs",
        "IconPath",
        "AppType",
    };

    public IEnumerable<KeyValuePair<string, string>> Map(IDictionary<string, string> all)
    {
        // Nothing is written when the legacy flag is absent.
        if (all.TryGetValue(LegacyIsEnabledKey, out var isEnabled))
        {
            yield return new KeyValuePair<string, string>($"{Section}:IsEnabled", isEnabled);
        }

        if (all.TryGetValue(LegacyModeKey, out var mode))
        {
            var serviceMode = MapMode(mode);
            if (serviceMode is not null)
            {
                yield return new KeyValuePair<string, string>($"{Section}:Mode", serviceMode);
            }
        }

        foreach (var pair in MapApps(all))
        {
            yield return pair;
        }
    }

    // The legacy mode is resolved by name; an unknown value matches no schema option, so it is skipped.
    private static string? MapMode(string value)
    {
        // Both a parse failure and a numeric value that is not a defined member return null, e.g.
        // "99".
        if (!Enum.TryParse(value, ignoreCase: true, out SplitTunnelingMode mode) || !Enum.IsDefined(mode))
        {
            return null;
        }

        // Apps with the VPN disabled are excluded, apps with it enabled invert the tunnel. The
        // schema stores its name.
        ServiceSplitTunnelingMode serviceMode = mode == SplitTunnelingMode.VpnEnabledForApps ? ServiceSplitTunnelingMode.Invert : ServiceSplitTunnelingMode.Exclude;
        return serviceMode.ToString();
    }

    private static IEnumerable<KeyValuePair<string, string>> MapApps(IDictionary<string, string> all)
    {
        var apps = new List<KeyValuePair<string, string>>();
        foreach (var pair in all)
        {
            if (!pair.Key.StartsWith(LegacyAppsPrefix, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            var keyParts = pair.Key.Substring(LegacyAppsPrefix.Length).Split(':');
            // Only keys shaped "<int>:<property>" pass, e.g. "SplitTunnelingApps:0:Path". Other
            // shapes are skipped.
            if (keyParts.Length != 2 || !int.TryParse(keyParts[0], out var index))
            {
                continue;
            }

            // The property is matched ignoring case and written with the canonical casing from
            // _appProperties. Unknown properties are dropped.
            var property = Array.Find(_appProperties, p => p.Equals(keyParts[1], StringComparison.OrdinalIgnoreCase));
            if (property is null)
            {
                continue;
            }

            // The legacy index is kept, not renumbered, so gaps and duplicates pass through.
            apps.Add(new KeyValuePair<string, string>(
                $"{Section}:Apps:{index}:{property}",
                pair.Value));
        }

        // With no valid apps, nothing is emitted. Existing Apps stay untouched.
        if (apps.Count == 0)
        {
            yield break;
        }

        // The Apps collection is cleared before the legacy apps are written.
        yield return new KeyValuePair<string, string>(
            $"{Section}:Apps",
            null);
        foreach (var app in apps)
        {
            yield return app;
        }
    }
}
