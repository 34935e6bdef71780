/*
 * Managed version snapshot that takes the two Version values as given and turns null build-time,
 * commit or branch strings into placeholder text, so those three properties are non-null. ToString
 * shows only the two versions.
 */
using System;

namespace BrareVan.Liberation.NDivert.Models
{
    internal readonly struct VersionInfo
    {
        public VersionInfo(Version abiVersion, Version sysVersion, string buildTime, string gitCommit, string gitBranch)
        {
            AbiVersion = abiVersion;
            SysVersion = sysVersion;
            BuildTime = buildTime ?? "UnknownTime";
            GitCommit = gitCommit ?? "UnknownCommit";
            GitBranch = gitBranch ?? "UnknownBranch";
        }

        public Version AbiVersion { get; }

        public Version SysVersion { get; }

        public string BuildTime { get; }

        public string GitCommit { get; }

        public string GitBranch { get; }

        public override string ToString() => $"AbiVersion: {AbiVersion}, SysVersion: {SysVersion}";
    }
}
