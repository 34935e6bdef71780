/*
 * An exception that carries only a message, which it passes to the base Exception.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Exceptions;

public class TelioException : Exception
{
    public TelioException(string errorMessage)
        : base(errorMessage)
    {
    }
}
