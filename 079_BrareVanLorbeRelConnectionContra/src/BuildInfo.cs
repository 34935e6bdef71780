/*
 * Exposes one fixed UTC timestamp to code inside this assembly.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Built from a raw tick count; Utc kind keeps ToUniversalTime from shifting it.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130694230603262, DateTimeKind.Utc);
    }
}
