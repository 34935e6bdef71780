/*
 * Exception for tracker de-init failures; it also copies the message into Data under DeInitResult.
 */
using System;

namespace BrareVan.LorbeRel.FendaTo.Exceptions;

internal sealed class FendaToTrackerDeInitException : Exception
{
    public FendaToTrackerDeInitException(string message)
        : base(message)
    {
        Data.Add("DeInitResult", message);
    }
}
