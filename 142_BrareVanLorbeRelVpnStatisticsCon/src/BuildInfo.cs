/*
 * Exposes one fixed UTC timestamp to code in this assembly.
 */
namespace BrareVan.LorbeRel.Vpn.Statistics.Contracts
{
	internal static class BuildInfo
	{
		/// <summary>
		/// Ticks are 100-nanosecond intervals; the Utc kind marks it as universal time.
		/// </summary>
		internal static readonly System.DateTime BuildDateUtc = new System.DateTime(639130692827831768L, System.DateTimeKind.Utc);
	}
}
