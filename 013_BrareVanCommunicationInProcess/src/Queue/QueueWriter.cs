/*
 * Routes a published message to channels resolved from the service provider: keyed registrations
 * under the topic name, or all unkeyed channels when the topic is null or empty. The target
 * channels are written one after another, so a full bounded channel delays the writes to the
 * channels after it. Resolved arrays are cached per topic, and a lookup that finds no channels
 * throws InvalidOperationException.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess.Processing;

namespace BrareVan.Communication.InProcess.Queue;

/// <summary>
/// Message writer to one or multiple internal queues
/// </summary>
internal class QueueWriter : IQueueWriter
{
    private Channel<Message>[] _defaultChannels = [];
    private readonly ConcurrentDictionary<string, Channel<Message>[]> _channels = new();
    private readonly IServiceProvider _provider;

    public QueueWriter(IServiceProvider provider) => _provider = provider;

    /// <summary>
    /// Writes message to internal queue(s). If queue(s) are not found, throws <see cref="InvalidOperationException"/>
    /// </summary>
    /// <param name="message">Event to write as <see cref="Message"/></param>
    /// <param name="options">Publish options</param>
    /// <param name="ct">Cancellation token</param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public async ValueTask Write(Message message, PublishOptions options, CancellationToken ct)
    {
        var channels = GetChannels(options.Topic);

        foreach (var channel in channels)
        {
            await channel.Writer.WriteAsync(message, ct).ConfigureAwait(false);
        }
    }

    private Channel<Message>[] GetChannels(string topic)
    {
        if (string.IsNullOrEmpty(topic))
        {
            return GetDefaultChannels();
        }

        if (!_channels.TryGetValue(topic, out var channels))
        {
            channels = _provider.GetKeyedServices<Channel<Message>>(topic).ToArray();
            // An empty result is cached too, so a topic with no channels keeps throwing without
            // being resolved again; TryAdd ignores the duplicate when two writers race.
            _ = _channels.TryAdd(topic, channels);
        }

        if (channels.Length == 0)
        {
            throw new InvalidOperationException($"No channels were found for '{topic}' topic");
        }

        return channels;
    }

    private Channel<Message>[] GetDefaultChannels()
    {
        // An empty array means the channels have not been resolved yet, so when none are
        // registered the provider is queried again on every call before throwing.
        if (_defaultChannels.Length != 0)
        {
            return _defaultChannels;
        }

        _defaultChannels = _provider.GetServices<Channel<Message>>().ToArray();

        if (_defaultChannels.Length != 0)
        {
            return _defaultChannels;
        }

        throw new InvalidOperationException("No default channels were found");
    }
}
