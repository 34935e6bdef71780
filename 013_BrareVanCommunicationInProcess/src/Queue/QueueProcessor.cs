/*
 * Drains a channel of messages in a background loop, passing each to a message processor and
 * awaiting it before reading the next. Start launches the loop with Task.Run and returns its task.
 * The loop ends when the stopping token is cancelled, which is logged as a normal stop, or when an
 * unexpected exception escapes, which is logged as an error. Each message gets a new trace id
 * before processing.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Processing;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.Communication.InProcess.Queue;

/// <summary>
/// Endless <see cref="Message"/> processing loop
/// </summary>
internal partial class QueueProcessor : IQueueProcessor
{
    private readonly string _id;
    private readonly ChannelReader<Message> _channelReader;
    private readonly IMessageProcessor _messageProcessor;
    private readonly ILogger<QueueProcessor> _logger;

    public QueueProcessor(
        string name,
        ChannelReader<Message> channelReader,
        IMessageProcessor messageProcessor,
        ILogger<QueueProcessor> logger)
    {
        // The id is the queue name plus the first 8 characters of a new GUID, for example orders_
        // followed by 8 hex digits, so instances sharing a name get distinct ids in the logs.
        _id = $"{name}_{Guid.NewGuid().ToString().Substring(0, 8)}";
        _channelReader = channelReader;
        _messageProcessor = messageProcessor;
        _logger = logger;
    }

    /// <summary>
    /// Runs message processing loop in another thread
    /// </summary>
    /// <param name="stoppingToken">Cancellation token</param>
    /// <returns></returns>
    public Task Start(CancellationToken stoppingToken)
        // Continuation needed to not block calling thread
        => Task.Run(() => StartLoop(stoppingToken), stoppingToken);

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
            // Cancellation usually arrives as an exception from ReadAsync rather than through the
            // loop condition, so it is reported here as a stop rather than an error.
            LogQueueProcessorStopped(_id);
        }
        catch (Exception ex)
        {
            LogError(_id, ex);
        }
    }

    /// <summary>
    /// Processes <see cref="Message">messages</see> in infinite loop
    /// </summary>
    /// <param name="stoppingToken">Cancellation token</param>
    /// <returns></returns>
    private async Task Loop(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            // ReadAsync waits until a message is available; if the channel has been completed it
            // throws ChannelClosedException, which ends the loop through the error branch.
            var message = await _channelReader.ReadAsync(stoppingToken).ConfigureAwait(false);

            // Each message processing will have its own traceId set,
            // we don't want them messaging up (e.g. when subscriptions are involved)
            LoggingTraceIdContext.ForceSet();

            LogProcessingMessage(message.CorrelationId, _id, message);
            await _messageProcessor.Process(message, stoppingToken).ConfigureAwait(false);
        }
    }

    [LoggerMessage(LogLevel.Debug, "[{correlationId}] [{id}] Processing message: {Message}", SkipEnabledCheck = true)]
    private partial void LogProcessingMessage(string correlationId, string id, Message message);

    [LoggerMessage(LogLevel.Information, "Starting queue processor '{id}'", SkipEnabledCheck = true)]
    private partial void LogStartingQueueProcessor(string id);

    [LoggerMessage(LogLevel.Information, "Queue processor '{id}' stopped", SkipEnabledCheck = true)]
    private partial void LogQueueProcessorStopped(string id);

    [LoggerMessage(LogLevel.Error, "Error in queue processor '{id}', shutting down", SkipEnabledCheck = true)]
    private partial void LogError(string id, Exception exception);
}
