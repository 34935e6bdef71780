/*
 * An exception that carries only a message, for a failed connection step.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Exceptions
{
    public class ConnectionStepException : Exception
    {
        public ConnectionStepException(string message) : base(message)
        {
        }
    }
}
