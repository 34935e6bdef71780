/*
 * Holds one fixed build timestamp, readable anywhere in the assembly.
 */
using System;

namespace Melranex.WiFiSec
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Utc kind marks the raw tick count as UTC, not local time.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130694040892845, DateTimeKind.Utc);
    }
}
