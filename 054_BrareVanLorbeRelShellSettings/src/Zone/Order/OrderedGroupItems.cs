/*
 * Picks item registrations by id and returns them in the order the ids are given. The constructor
 * runs the lazy lookup once and stores the result as an array, which both enumerators then walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;

namespace BrareVan.LorbeRel.Shell.Settings.Zone.Order;

internal sealed record OrderedGroupItems : IEnumerable<SettingsItemRegistration>
{
    private readonly IReadOnlyCollection<SettingsItemRegistration> _registrations;

    public IReadOnlyCollection<SettingsItemRegistration> Registrations => _registrations;

    public OrderedGroupItems(
        IEnumerable<string> orderedIds,
        SettingsItemRegistration[] unorderedRegistrations)
    {
        // ToArray runs the iterator now, so later enumerations reuse the result instead of
        // searching the registrations again.
        _registrations = Initialize(orderedIds, unorderedRegistrations).ToArray();
    }

    private IEnumerable<SettingsItemRegistration> Initialize(
        IEnumerable<string> orderedIds,
        SettingsItemRegistration[] unorderedRegistrations)
    {
        foreach (string orderedId in orderedIds)
        {
            // Ids match ordinally and case-sensitively. An id with no registration is skipped, and
            // a repeated id yields its registration twice. Registrations whose ids are not listed
            // are dropped.
            SettingsItemRegistration? registration = unorderedRegistrations
                .FirstOrDefault(unordered => string.Equals(orderedId, unordered.Id));

            if (registration is not null)
            {
                yield return registration;
            }
        }
    }

    public IEnumerator<SettingsItemRegistration> GetEnumerator() => Registrations.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
