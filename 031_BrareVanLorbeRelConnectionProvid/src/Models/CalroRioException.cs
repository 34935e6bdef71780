/*
 * Base exception for CalroRio connection failures, derived from ConnectionException.
 */
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.CalroRio.State;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

internal class CalroRioException : ConnectionException
{
    internal CalroRioException(string message) : base(message)
    {
    }

    internal CalroRioException(CalroRioErrorType errorType, string message) : base(message)
    {
        ErrorType = errorType;
    }

    /// <summary>
    /// Set only by the constructor that takes an error type; the other two constructors leave it
    /// null.
    /// </summary>
    internal CalroRioErrorType? ErrorType { get; }

    internal CalroRioException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
