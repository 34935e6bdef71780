/*
 * An enable failure tied to a pipe error, typed EnableFailed, that records the pipe exception's
 * type name, message and full text through the base Add.
 */
using System;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;

namespace BrareVan.LorbeRel.Meshnet.App.Errors;

internal sealed class MeshnetEnablePipeCryptoException : MeshnetEnableException
{
    public MeshnetEnablePipeCryptoException(string message, Exception pipeException)
        : base(MeshnetExceptionType.EnableFailed, message)
    {
        Add("PipeExceptionType", pipeException.GetType().Name);
        Add("PipeExceptionMessage", pipeException.Message);
        Add("PipeException", pipeException.ToString());
    }
}
