using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;

/// <summary>
/// Service that keeps track of meshnet invitations.
/// </summary>
internal interface ILinkedDevicesService
{
    /// <summary>
    /// Gets invitations that were sent by other users.
    /// </summary>
    public MeshnetInvitation[] ReceivedInvites { get; }

    /// <summary>
    /// Gets invitations that were sent by user.
    /// </summary>
    public MeshnetInvitation[] SentInvites { get; }
}
