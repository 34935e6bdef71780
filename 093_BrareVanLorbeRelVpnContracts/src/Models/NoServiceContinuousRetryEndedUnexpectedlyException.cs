/*
 * Separate message-only exception type, so catch blocks can tell it from the other retry
 * exception.
 */
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Models;

public class NoServiceContinuousRetryEndedUnexpectedlyException : Exception
{
    public NoServiceContinuousRetryEndedUnexpectedlyException(string message)
        : base(message)
    {
    }
}
