/*
 * Sealed meshnet exception that records type, code, message and URL in Exception.Data like the
 * enable and disable variants, plus a fixed Feature tag.
 */
using System;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Errors
{
    public sealed class MeshnetException : Exception
    {
        public MeshnetExceptionType ExceptionType { get; }

        public int ErrorCode { get; set; }

        public MeshnetException(MeshnetExceptionType exceptionType, string? message = null, Exception? innerException = null, int errorCode = 0, string usedUrl = "")
            : base(message, innerException)
        {
            ExceptionType = exceptionType;
            ErrorCode = errorCode;
            // A null message is stored as the string "null", so Data["Message"] is never null.
            Data.Add("Message", message ?? "null");
            Data.Add("ErrorCode", errorCode);
            Data.Add("ExceptionType", exceptionType);
            Data.Add("UsedUrl", usedUrl);
            Data.Add("Feature", "feature-meshnet");
        }

        public void Add(string key, object value)
        {
            // Data.Add throws on a duplicate key, so Add cannot reuse any of the five constructor
            // keys, including Feature.
            Data.Add(key, value);
        }
    }
}
