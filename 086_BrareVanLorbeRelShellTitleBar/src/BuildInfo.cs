/*
 * Exposes one fixed build timestamp, built from a raw tick count.
 */
using System;

namespace BrareVan.LorbeRel.Shell.TitleBar
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Utc kind stops ToUniversalTime from shifting it as local time.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130692401567250, DateTimeKind.Utc);
    }
}
