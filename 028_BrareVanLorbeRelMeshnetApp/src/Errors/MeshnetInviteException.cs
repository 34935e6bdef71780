/*
 * Wraps an invite failure with its cause as inner exception and records the message, type, error
 * code and a fixed feature tag in Data.
 */
using System;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;

namespace BrareVan.LorbeRel.Meshnet.App.Errors;

internal sealed class MeshnetInviteException : Exception
{
    public MeshnetInviteException(MeshnetExceptionType exceptionType, string message, Exception innerException)
        : base(message, innerException)
    {
        ExceptionType = exceptionType;
        Data.Add("Message", message);
        // Any inner exception that is not a MeshnetException, null included, records code 0.
        Data.Add("ErrorCode", innerException is MeshnetException meshnetEx ? meshnetEx.ErrorCode : 0);
        Data.Add("ExceptionType", exceptionType);
        Data.Add("Feature", "feature-meshnet");
    }

    public MeshnetExceptionType ExceptionType { get; }
}
