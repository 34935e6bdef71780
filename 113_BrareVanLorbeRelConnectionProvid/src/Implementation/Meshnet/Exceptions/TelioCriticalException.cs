/*
 * Plain exception type that carries only a message and no inner exception.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions;
public class TelioCriticalException : Exception
{
    public TelioCriticalException(string message) : base(message)
    {
    }
}
