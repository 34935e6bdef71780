/*
 * Subscribes the connected MQTTnet client, in one subscribe request at QoS 1, to every topic
 * gathered from all registered tag providers. Nothing happens when the client is disconnected, the
 * token is already cancelled, or the providers return no topics. Transport errors raise a
 * consecutive failure count that the error reporter compares with its threshold. A successful
 * subscribe resets that count, while caller cancellation and other errors leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Mqtt.Contracts;
using MQTTnet;
using MQTTnet.Exceptions;
using BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Messaging;

internal class Subscriber : ISubscriber
{
    private readonly MQTTnet.IMqttClient _netClient;
    private readonly IEnumerable<IMqttSubscriptionTagProvider> _tagProviders;
    private readonly IErrorReporter _errorReporter;
    private readonly ILogger<Subscriber> _logger;
    private int _failedSubscriptionCount;

    public Subscriber(
        MQTTnet.IMqttClient netClient,
        IEnumerable<IMqttSubscriptionTagProvider> tagProviders,
        IErrorReporter errorReporter,
        ILogger<Subscriber> logger)
    {
        _netClient = netClient;
        _tagProviders = tagProviders;
        _errorReporter = errorReporter;
        _logger = logger;
    }

    public async Task SubscribeToAllTopics(CancellationToken ct = default)
    {
        if (!_netClient.IsConnected)
        {
            return;
        }

        if (ct.IsCancellationRequested)
        {
            _logger.LogWarning("Skipping MQTT topic subscription — the operation was cancelled");
            return;
        }

        try
        {
            var topics = await GetTopicsOrDefault().ConfigureAwait(false);

            if (topics == null || topics.Length <= 0)
            {
                return;
            }

            // Connection is checked again because awaiting the providers can take long enough for
            // the client to drop in between.
            if (!_netClient.IsConnected)
            {
                _logger.LogWarning("Skipping MQTT topic subscription — the client is no longer connected");
                return;
            }

            var options = BuildOptions(topics);
            await _netClient.SubscribeAsync(options, ct).ConfigureAwait(false);
            _failedSubscriptionCount = 0;
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            _logger.LogWarning("MQTT topic subscription was cancelled by the caller");
        }
        catch (MqttCommunicationException ex)
        {
            // For example, three communication failures in a row pass attempt numbers 1, 2 and 3,
            // the same count also filling {AttemptCount}.
            _failedSubscriptionCount++;
            _errorReporter.ReportAttempt(
                _failedSubscriptionCount,
                ex,
                "MQTT topic subscription failed on a transient connection error (attempt {AttemptCount})",
                _failedSubscriptionCount);
        }
        catch (Exception exception)
        {
            _errorReporter.Report(exception, "Subscribing to MQTT topics failed");
        }
    }

    private async Task<string[]> GetTopicsOrDefault()
    {
        // Providers are queried concurrently and their tag arrays flattened in provider order; if
        // any provider throws, the awaited WhenAll rethrows and the general handler reports it.
        var topics = (await Task.WhenAll(
                _tagProviders.Select(p => p.GetTagsToSubscribe())
            ).ConfigureAwait(false))
            .SelectMany(t => t)
            .ToArray();

        if (topics == null || topics.Length <= 0)
        {
            _logger.LogWarning("No MQTT topics to subscribe to");
            return Array.Empty<string>();
        }

        _logger.LogInformation("Subscribing to {Count} MQTT topics", topics.Length);
        return topics;
    }

    private static MqttClientSubscribeOptions BuildOptions(string[] topics)
    {
        var builder = new MqttClientSubscribeOptionsBuilder();

        foreach (var topic in topics)
        {
            // Each topic becomes its own filter with at-least-once QoS; duplicates from different
            // providers are not removed.
            builder.WithTopicFilter(f => f.WithTopic(topic).WithAtLeastOnceQoS());
        }

        return builder.Build();
    }
}
