/*
 * Pairs a group's registration with its ordered items and sections, and uses the registration's id
 * as the group id.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Settings.Zone.Order
{
	internal sealed record OrderedGroup(
		SettingsGroupRegistration Registration,
		OrderedGroupItems Items,
		IReadOnlyList<OrderedSection> Sections)
	{
		public string Id => Registration.Id;
	}
}
