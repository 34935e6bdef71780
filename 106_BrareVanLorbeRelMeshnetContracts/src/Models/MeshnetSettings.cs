/*
 * A strongly typed options class for the "Meshnet" configuration section named by SectionName.
 * Every property is required, so code that builds one in C# must set each link URL and the
 * platform list.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetSettings
{
    public const string SectionName = "Meshnet";

    public required string LinkDeviceUrl { get; set; }

    public required string AddExternalDeviceUrl { get; set; }

    public required string FileSharingPermissionsUrl { get; set; }

    public required string TrafficRoutingPermissionsUrl { get; set; }

    public required string RemoteAccessPermissionsUrl { get; set; }

    public required string LocalNetworkAccessUrl { get; set; }

    public required string HowToShareFilesUrl { get; set; }

    public required string BenefitsOfFileSharingOverMeshnetUrl { get; set; }

    public required string WhatTrafficRoutingIsUrl { get; set; }

    public required string HowToUseTrafficRoutingUrl { get; set; }

    public required string MeshnetDocumentationUrl { get; set; }

    public required string RemoteFilesAndMediaAccessUrl { get; set; }

    /// <summary>
    /// The device types for which a file transfer notification is triggered.
    /// </summary>
    public required DeviceType[] PlatformsToTriggerFileTransferNotification { get; set; }
}
