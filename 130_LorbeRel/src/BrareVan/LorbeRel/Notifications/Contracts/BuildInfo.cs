/*
 * Holds one fixed UTC timestamp, built from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.Notifications.Contracts
{
	internal static class BuildInfo
	{
		internal static readonly DateTime BuildDateUtc = new DateTime(639130693855117371L, DateTimeKind.Utc);
	}
}
