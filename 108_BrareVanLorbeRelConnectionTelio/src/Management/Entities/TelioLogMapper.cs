/*
 * Mapperly supplies the bodies of these partial extension methods, which turn library node and
 * error events into the local log types.
 */
using BrareVan.LibTelio.Entities;
using Riok.Mapperly.Abstractions;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Entities
{
    [Mapper]
    internal static partial class TelioLogMapper
    {
        public static partial TelioNodeLog Map(this TelioNodeEvent telioNodeEvent);

        public static partial TelioErrorLog Map(this TelioErrorEvent telioErrorEvent);
    }
}
