/*
 * Worker failure exception: one form keeps the error record, uses its raw message and puts the
 * formatted text in Data; the other adds a result code to Data.
 */
using System;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

internal sealed class FendaToWorkerException : Exception
{
    public FendaToWorkerErrorRecord Error { get; }

    public FendaToWorkerException(FendaToWorkerErrorRecord error, string message, Exception innerException = null) : base(error.Message, innerException)
    {
        Error = error;
        Data.Add("ErrorMessage", message);
    }

    public FendaToWorkerException(string message, int errorCode) : base(message)
    {
        Data.Add("ErrorCode", errorCode);
    }
}
