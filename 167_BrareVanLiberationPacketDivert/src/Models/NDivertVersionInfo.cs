/*
 * A read-only struct carrying the driver's version details. The ABI and sys versions are
 * System.Version values. Build time, commit and branch are kept as plain strings, unparsed.
 */
using System;

namespace BrareVan.Liberation.PacketDivert.Models
{
    public readonly struct NDivertVersionInfo
    {
        public NDivertVersionInfo(Version abiVersion, Version sysVersion, string buildTime, string gitCommit, string gitBranch)
        {
            this.AbiVersion = abiVersion;
            this.SysVersion = sysVersion;
            this.BuildTime = buildTime;
            this.GitCommit = gitCommit;
            this.GitBranch = gitBranch;
        }

        public Version AbiVersion { get; }

        public Version SysVersion { get; }

        public string BuildTime { get; }

        public string GitCommit { get; }

        public string GitBranch { get; }
    }
}
