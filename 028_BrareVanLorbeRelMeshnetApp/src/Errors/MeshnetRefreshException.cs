/*
 * A refresh failure with a type, a settable error code that defaults to 0, and an optional message
 * and cause.
 */
using System;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;

namespace BrareVan.LorbeRel.Meshnet.App.Errors;

internal class MeshnetRefreshException : Exception
{
    public MeshnetRefreshException(MeshnetExceptionType exceptionType, string? message = null,
        Exception? innerException = null, int errorCode = 0)
        : base(message, innerException)
    {
        ExceptionType = exceptionType;
        ErrorCode = errorCode;

        // Only a MeshnetException cause has its Data entries copied over; each entry is cast to
        // DictionaryEntry, the type that IDictionary enumeration yields.
        if (innerException is MeshnetException meshnetException)
        {
            foreach (var key in meshnetException.Data)
            {
                var dictionaryEntry = (System.Collections.DictionaryEntry)key;
                Data.Add(dictionaryEntry.Key, dictionaryEntry.Value);
            }
        }
    }

    public int ErrorCode { get; set; }

    public MeshnetExceptionType ExceptionType { get; }
}
