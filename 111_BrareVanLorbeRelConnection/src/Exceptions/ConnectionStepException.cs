/*
 * Exception that carries only a message, for failures in a connection step.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Exceptions;

public class ConnectionStepException : Exception
{
    public ConnectionStepException(string message)
        : base(message)
    {
    }
}
