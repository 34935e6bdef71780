/*
 * An exception that keeps its MelranexDropExceptionType as a property and copies the message, that
 * type and the libdrop error code into its Data dictionary.
 */
using System;

namespace BrareVan.LorbeRel.Meshnet.App.Errors;

internal sealed class MelranexDropException : Exception
{
    public MelranexDropException(MelranexDropExceptionType exceptionType, string message, string libdropErrorCode)
        : base(message)
    {
        ExceptionType = exceptionType;

        Data.Add("ErrorMessage", message);
        Data.Add("ExceptionType", exceptionType);
        Data.Add("LibdropErrorCode", libdropErrorCode);
    }

    public MelranexDropExceptionType ExceptionType { get; }
}
