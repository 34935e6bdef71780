/*
 * An exception for a failed token validation that also carries an integer error code, which the
 * caller supplies unchanged.
 */
using System;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;

public class TokenValidationException : Exception
{
    public int ValidationRequestError { get; }

    public TokenValidationException(string message, int validationRequestError) : base(message)
    {
        ValidationRequestError = validationRequestError;
    }
}
