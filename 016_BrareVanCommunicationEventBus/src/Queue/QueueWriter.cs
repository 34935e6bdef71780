/*
 * Publishes a message by writing it to every channel registered for the requested topic, or to all
 * unkeyed channels when the topic is null or empty. Channel lists are resolved from the service
 * provider on first use and then reused: keyed lists are cached per topic, and the default list is
 * kept in a field.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.EventBus.Processing;

namespace BrareVan.Communication.EventBus.Queue;

internal class QueueWriter : IQueueWriter
{
    private Channel<Message>[] _defaultChannels = Array.Empty<Channel<Message>>();

    private readonly ConcurrentDictionary<string, Channel<Message>[]>
        _channels = new ConcurrentDictionary<string, Channel<Message>[]>();

    private readonly IServiceProvider _provider;

    public QueueWriter(IServiceProvider provider)
    {
        _provider = provider;
    }

    public async ValueTask Write(Message message, PublishOptions options, CancellationToken ct)
    {
        // Writes run in sequence and each awaits room in its channel, so a full bounded channel
        // delays delivery to the channels after it.
        foreach (var channel in GetChannels(options.Topic))
        {
            await channel
                .Writer
                .WriteAsync(message, ct)
                .ConfigureAwait(false);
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
            channels = _provider.
                    GetKeyedServices<Channel<Message>>(topic)
                .ToArray();

            // If two first calls for one topic race, TryAdd keeps whichever array lands first, and
            // the other caller still uses its own array.
            _channels.TryAdd(topic, channels);
        }

        // Empty arrays are cached as well, so a topic with no channels throws on every call
        // without being resolved again.
        return channels.Length != 0
            ? channels
            : throw new InvalidOperationException("No channels were found for '" + topic + "' topic");
    }

    private Channel<Message>[] GetDefaultChannels()
    {
        // An empty array doubles as "not yet resolved", so when no default channels exist the
        // provider is queried again on each call before throwing.
        if (_defaultChannels.Length != 0)
        {
            return _defaultChannels;
        }

        _defaultChannels = _provider
            .GetServices<Channel<Message>>()
            .ToArray();

        return _defaultChannels.Length != 0
            ? _defaultChannels
            : throw new InvalidOperationException("No default channels were found");
    }
}
