/*
 * Carries an error kind, a required message and an optional inner error text that defaults to
 * empty. The constructor throws when the message is null or empty.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

public class ValsaLiaError
{
    public ValsaLiaError(ValsaLiaErrorType errorType, string errorMessage, string innerError = "")
    {
        ArgumentException.ThrowIfNullOrEmpty(errorMessage);

        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
    }

    public ValsaLiaErrorType ErrorType { get; }
    public string ErrorMessage { get; }
    public string InnerError { get; }
}
