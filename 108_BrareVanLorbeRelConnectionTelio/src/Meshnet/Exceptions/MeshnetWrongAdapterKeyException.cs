/*
 * A wrong adapter key is reported with this type, which derives from Exception directly, so
 * handlers for MeshnetException do not catch it.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Exceptions;

public sealed class MeshnetWrongAdapterKeyException : Exception
{
    public MeshnetWrongAdapterKeyException(string message, Exception innerException)
        : base(message, innerException)
    { }

    /// <summary>
    /// This overload also records in Data whether key updating was enabled.
    /// </summary>
    public MeshnetWrongAdapterKeyException(
        string message,
        Exception innerException,
        bool keysUpdatingEnabled)
        : base(message, innerException) =>
        Data.Add("Keys updating enabled", keysUpdatingEnabled);
}
