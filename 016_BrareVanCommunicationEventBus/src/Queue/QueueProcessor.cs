/*
 * Runs a background consumer for one channel. Start launches a loop on the thread pool that reads
 * messages one at a time, sets the trace id context, logs each message and hands it to the message
 * processor, waiting for processing to finish before reading the next. Cancelling the stopping
 * token ends the loop and is logged as a normal stop. Any other exception ends the loop for good
 * and is logged as an error.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Processing;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.Communication.EventBus.Queue;

internal partial class QueueProcessor : IQueueProcessor
{
    private readonly string _id;
    private readonly ChannelReader<Message> _channelReader;
    private readonly IMessageProcessor _messageProcessor;
    private readonly ILogger<QueueProcessor> _logger;

    public QueueProcessor(string name,
        ChannelReader<Message> channelReader,
        IMessageProcessor messageProcessor,
        ILogger<QueueProcessor> logger)
    {
        // The id joins the name and the first eight characters of a new GUID, for example
        // "orders_3f2a9c1b", so several processors with one name can be told apart in logs.
        _id = $"{name}_{Guid.NewGuid().ToString()[..8]}";
        _channelReader = channelReader;
        _messageProcessor = messageProcessor;
        _logger = logger;
    }

    public Task Start(CancellationToken stoppingToken)
    {
        // Because the token is also passed to Task.Run, an already-cancelled token yields a
        // cancelled task without starting the loop.
        return Task.Run(() => StartLoop(stoppingToken), stoppingToken);
    }

    private async Task StartLoop(CancellationToken stoppingToken)
    {
        try
        {
            LogStartingQueueProcessor(_id);
            await Loop(stoppingToken).ConfigureAwait(false);
            LogQueueProcessorStopped(_id);
        }
        catch (OperationCanceledException)
        {
            LogQueueProcessorStopped(_id);
        }
        catch (Exception e)
        {
            // The exception is swallowed after logging, so the task returned by Start completes
            // normally even though this processor has stopped.
            LogError(_id, e);
        }
    }

    private async Task Loop(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            var message = await _channelReader.ReadAsync(stoppingToken).ConfigureAwait(false);
            LoggingTraceIdContext.ForceSet();
            LogProcessingMessage(message.CorrelationId, _id, message);

            // Awaiting here makes messages from this channel run strictly one after another.
            // Process catches its own errors, so one failing message does not end the loop.
            await _messageProcessor.Process(message, stoppingToken).ConfigureAwait(false);
        }
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "[{correlationId}] [{id}] Processing message: {Message}")]
    private partial void LogProcessingMessage(string correlationId, string id, Message message);

    [LoggerMessage(Level = LogLevel.Information, Message = "Starting queue processor '{id}'")]
    private partial void LogStartingQueueProcessor(string id);

    [LoggerMessage(Level = LogLevel.Information, Message = "Queue processor '{id}' stopped")]
    private partial void LogQueueProcessorStopped(string id);

    [LoggerMessage(Level = LogLevel.Error, Message = "Error in queue processor '{id}', shutting down")]
    private partial void LogError(string id, Exception exception);
}
