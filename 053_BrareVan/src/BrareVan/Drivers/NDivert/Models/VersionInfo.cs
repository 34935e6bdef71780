/*
 * Immutable version and build details. Null text fields are replaced with placeholders.
 */
using System;

namespace BrareVan.Drivers.NDivert.Models;
public readonly struct VersionInfo
{
	public VersionInfo(Version abiVersion, Version sysVersion, string buildTime, string gitCommit, string gitBranch)
	{
		AbiVersion = abiVersion;
		SysVersion = sysVersion;
		// The placeholders apply only through this constructor. A default(VersionInfo) still has
		// null strings and null versions.
		BuildTime = buildTime ?? "UnknownTime";
		GitCommit = gitCommit ?? "UnknownCommit";
		GitBranch = gitBranch ?? "UnknownBranch";
	}

	public Version AbiVersion { get; }

	public Version SysVersion { get; }

	public string BuildTime { get; }

	public string GitCommit { get; }

	public string GitBranch { get; }
	/// <summary>
	/// Shows only the two versions, leaving out build time, commit and branch.
	/// </summary>
	public override string ToString() => $"AbiVersion: {AbiVersion}, SysVersion: {SysVersion}";
}
