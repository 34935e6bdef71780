/*
 * Exposes one fixed UTC build timestamp to code within this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Vpn.Statistics;

internal static class BuildInfo
{
	/// <summary>
	/// Ticks count 100-nanosecond intervals since DateTime.MinValue.
	/// </summary>
	internal static readonly DateTime BuildDateUtc = new DateTime(639130692938777485L, DateTimeKind.Utc);
}
