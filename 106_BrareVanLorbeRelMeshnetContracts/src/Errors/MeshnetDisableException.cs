/*
 * Exception for meshnet disable failures that copies its constructor arguments into Exception.Data
 * under fixed keys, so anything reading Data sees the message, code, type and URL.
 */
using System;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Errors
{
    public class MeshnetDisableException : Exception
    {
        public MeshnetExceptionType ExceptionType { get; }

        public int ErrorCode { get; set; }

        public MeshnetDisableException(MeshnetExceptionType exceptionType, string? message = null, Exception? innerException = null, int errorCode = 0, string usedUrl = "")
            : base(message, innerException)
        {
            ExceptionType = exceptionType;
            ErrorCode = errorCode;
            Data.Add("Message", message ?? "null");
            Data.Add("ErrorCode", errorCode);
            Data.Add("ExceptionType", exceptionType);
            Data.Add("UsedUrl", usedUrl);
        }

        public void Add(string key, object value)
        {
            // Data.Add throws ArgumentException on a duplicate key, so Add cannot reuse Message,
            // ErrorCode, ExceptionType or UsedUrl, nor add the same key twice.
            Data.Add(key, value);
        }
    }
}
