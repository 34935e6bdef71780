/*
 * Maps a library return code to WorkerResult after narrowing it to int; any undefined value
 * becomes Unknown.
 */
using System;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

internal static class WorkerResultHelper
{
    public static WorkerResult ParseResult(long libResponse)
    {
        if (Enum.IsDefined(typeof(WorkerResult), (int)libResponse))
        {
            return (WorkerResult)(int)libResponse;
        }
        return WorkerResult.Unknown;
    }
}
