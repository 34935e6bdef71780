/*
 * Immutable description of a CalroRio error: its type, a required message and optional inner error
 * text.
 */
using BrareVan.CalroRio.State;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public class CalroRioError
{
    public CalroRioError(CalroRioErrorType errorType, string errorMessage, string innerError = "")
    {
        // A null message throws ArgumentNullException and an empty one throws ArgumentException,
        // while innerError may be empty.
        ArgumentException.ThrowIfNullOrEmpty(errorMessage);

        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
    }

    public CalroRioErrorType ErrorType { get; }

    public string ErrorMessage { get; }

    public string InnerError { get; }
}
