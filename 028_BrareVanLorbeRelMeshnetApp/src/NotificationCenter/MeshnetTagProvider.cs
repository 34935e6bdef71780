/*
 * Builds the notification subscription topics for Meshnet from availability, device count and
 * service state. An unavailable Meshnet yields no topics. Otherwise meshnet is always included,
 * plus mn-on or mn-active when the state is On, and mn-off for any other state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.NotificationCenter;

internal class MeshnetTagProvider : INotificationSubscriptionTopicProvider
{
    private const string AvailableTag = "meshnet";
    private const string OnTag = "mn-on";
    private const string ActiveTag = "mn-active";
    private const string OffTag = "mn-off";
    private readonly IMeshnetDeviceRepository _deviceRepository;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IMeshnetServiceClient _serviceClient;
    private readonly ILogger _log;

    public MeshnetTagProvider(
        IMeshnetDeviceRepository deviceRepository,
        IMeshnetAvailabilityChecker availabilityChecker,
        ILogger<MeshnetTagProvider> log,
        IMeshnetServiceClient serviceClient)
    {
        _deviceRepository = deviceRepository;
        _availabilityChecker = availabilityChecker;
        _serviceClient = serviceClient;
        _log = log;
    }

    public async Task<string[]> GetTopics()
    {
        var meshnetTags = new List<string>();
        try
        {
            // All three queries run before availability is checked. A failure in any of them
            // therefore ends in the catch block, even when Meshnet is unavailable.
            var isMeshnetAvailable = await _availabilityChecker.IsAvailable().ConfigureAwait(false);
            var deviceCount = await _deviceRepository.GetDevicesCount(false).ConfigureAwait(false);
            var meshnetState = await _serviceClient.GetState().ConfigureAwait(false);

            if (!isMeshnetAvailable)
            {
                return meshnetTags.ToArray();
            }

            meshnetTags.Add(AvailableTag);

            if (meshnetState == MeshnetState.On)
            {
                // For example, On with 0 devices gives meshnet and mn-on, while On with 3 devices
                // gives meshnet and mn-active.
                meshnetTags.Add(deviceCount == 0 ? OnTag : ActiveTag);
            }
            else
            {
                meshnetTags.Add(OffTag);
            }

            return meshnetTags.ToArray();
        }
        catch (Exception ex)
        {
            // Any failure is logged and replaced by an empty topic list rather than rethrown.
            _log.LogError(ex, "Failed to get all tags to subscribe");
            return Array.Empty<string>();
        }
    }
}
