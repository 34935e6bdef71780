/*
 * Builds a zone's settings groups in the order its configuration lists them. Registrations are
 * read from the service scope once. Each configured group is then matched by id and can be hidden
 * by a boolean setting. It is paired with its sections and a flat item list. The constructor
 * materializes the result, which is enumerated as untyped objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.Configuration;

namespace BrareVan.LorbeRel.Shell.Settings.Zone.Order;

internal sealed record OrderedGroups : IEnumerable
{
    private readonly OrderedGroup[] _groups;

    public OrderedGroups(
        ICombinedServiceScope scope,
        ZoneConfiguration zoneConfiguration,
        IConfiguration configuration)
    {
        _groups = Order(scope, zoneConfiguration, configuration)
            .ToArray();
    }

    private static IEnumerable<OrderedGroup> Order(
        ICombinedServiceScope scope,
        ZoneConfiguration zoneConfiguration,
        IConfiguration configuration)
    {
        SettingsGroupRegistration[] groups = [.. scope.GetServices<SettingsGroupRegistration>()];
        SettingsItemRegistration[] itemRegistrations = [.. scope.GetServices<SettingsItemRegistration>()];

        foreach (Group orderedGroup in zoneConfiguration.Groups)
        {
            string orderedGroupId = orderedGroup.Id;

            // Group ids match ignoring case, and the first matching registration wins.
            SettingsGroupRegistration? registration = groups.FirstOrDefault(registration =>
                string.Equals(orderedGroupId, registration.Id, StringComparison.OrdinalIgnoreCase));

            // A group that is not registered or is switched off is left out, and the groups
            // configured after it still appear.
            if (registration is null
                || !IsShown(registration, configuration))
            {
                continue;
            }

            OrderedSection[] orderedSections = orderedGroup.Sections
                .Select(section => new OrderedSection(section.IsCard, new OrderedGroupItems(section.Items, itemRegistrations), section.Placement))
                .ToArray();

            // Without sections, the group's own item list is used. With sections, their items are
            // joined in section order and the group's own list is ignored.
            OrderedGroupItems registrations = new(
                orderedSections.Length == 0 ? orderedGroup.Items : orderedGroup.Sections.SelectMany(section => section.Items),
                itemRegistrations);

            yield return new OrderedGroup(registration, registrations, orderedSections);
        }
    }

    private static bool IsShown(SettingsGroupRegistration registration, IConfiguration configuration)
    {
        string? key = registration.ConfigKey;
        // With no key the group is always shown. Otherwise the value must parse as true, so
        // "false", a missing key or text like "yes" all hide the group.
        return key is null
            || bool.TryParse(configuration[key], out bool setting) && setting;
    }

    public IEnumerator GetEnumerator() => _groups.GetEnumerator();
}
