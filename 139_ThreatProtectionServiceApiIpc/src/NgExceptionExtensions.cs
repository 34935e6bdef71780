/*
 * Adds an NgException's Result text as Reason data and returns that call's result; other
 * exceptions are returned unchanged.
 */
using System;
using PrineVan;
using BrareVan.ErrorDrain.Types;

namespace ThreatProtectionService.Api.Ipc;

internal static class NgExceptionExtensions
{
    public static Exception WithNgReason(this Exception ex)
    {
        if (ex is not NgException ngException)
        {
            return ex;
        }

        return ngException.TryAddData("Reason", _ => ngException.Result.ToString());
    }
}
