/*
 * Declares two internal queue contracts: one writes a message with its publish options, and the
 * other starts processing until a stopping token fires.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Courier;
using BrareVan.Communication.InProcess.Processing;

namespace BrareVan.Communication.InProcess.Queue;

internal interface IQueueWriter
{
    ValueTask Write(Message message, PublishOptions options, CancellationToken ct);
}

internal interface IQueueProcessor
{
    Task Start(CancellationToken stoppingToken);
}
