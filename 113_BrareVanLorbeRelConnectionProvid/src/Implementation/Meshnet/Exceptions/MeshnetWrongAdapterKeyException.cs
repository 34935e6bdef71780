/*
 * Derives directly from Exception, so it carries no Feature tag and MeshnetException handlers do
 * not catch it. The three-argument constructor also records the keys-updating flag in Data.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions
{
    public sealed class MeshnetWrongAdapterKeyException : Exception
    {
        public MeshnetWrongAdapterKeyException(string message, Exception innerException) :
            base(message, innerException) { }

        public MeshnetWrongAdapterKeyException(string message, Exception innerException, bool keysUpdatingEnabled) :
            base(message, innerException) =>
            Data.Add("Keys updating enabled", keysUpdatingEnabled);
    }
}
