/*
 * Exception type that carries only a message and adds no members to Exception.
 */
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Models;

public class ContinuousRetryEndedUnexpectedlyException : Exception
{
    public ContinuousRetryEndedUnexpectedlyException(string message)
        : base(message)
    {
    }
}
