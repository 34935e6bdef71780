/*
 * Holds the update service's capabilities as a message built from a gRPC
 * ServiceCapabilitiesResponse; private setters leave FromCapabilitiesResponse as the way to fill
 * it.
 */
using System;
using Melranex.Communication.Grpc;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

public class ServiceCapabilitiesMessage : JsonMessage
{
    public Version Version { get; private set; }
    public bool InteractiveUpdate { get; private set; }
    public bool BackgroundUpdate { get; private set; }
    public bool SilentUpdate { get; private set; }
    public bool PostponeTillReboot { get; private set; }

    /// <summary>
    /// A null response gives a null Version and all flags false, while a malformed version string
    /// makes new Version throw.
    /// </summary>
    public static ServiceCapabilitiesMessage FromCapabilitiesResponse(ServiceCapabilitiesResponse response) =>
        new()
        {
            Version = !string.IsNullOrEmpty(response?.Version) ? new Version(response.Version) : null,
            InteractiveUpdate = response?.InteractiveUpdate ?? false,
            BackgroundUpdate = response?.BackgroundUpdate ?? false,
            SilentUpdate = response?.SilentUpdate ?? false,
            PostponeTillReboot = response?.PostponeTillReboot ?? false,
        };
}
