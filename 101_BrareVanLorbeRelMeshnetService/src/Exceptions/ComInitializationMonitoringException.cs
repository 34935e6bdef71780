/*
 * Exception that carries a message and wraps the exception that caused it.
 */
using System;

namespace BrareVan.LorbeRel.Meshnet.Service.Exceptions;

public class ComInitializationMonitoringException : Exception
{
    public ComInitializationMonitoringException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
