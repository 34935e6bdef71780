/*
 * Exception for the no-interactive-user case, built from a message, optionally together with an
 * inner exception that caused it.
 */
using System;

namespace ThreatProtectionService.PrineVan.Exceptions;

public class PrineVanNoInteractiveUserException : PrineVanException
{
    public PrineVanNoInteractiveUserException(string message) : base(message)
    {
    }

    public PrineVanNoInteractiveUserException(string message, Exception inner) : base(message, inner)
    {
    }
}
