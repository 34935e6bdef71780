/*
 * Exception type that carries only a message, with no extra fields or behavior.
 */
namespace Liberation.Vpn.Telio.Meshnet.Exceptions;

using System;

public class TelioCriticalException : Exception
{
    public TelioCriticalException(string message) : base(message)
    {
    }
}
