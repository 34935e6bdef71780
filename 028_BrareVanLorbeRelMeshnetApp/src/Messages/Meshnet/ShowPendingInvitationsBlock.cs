namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

/// <summary>
/// Represents a message to show the pending invitations block.
/// </summary>
internal record struct ShowPendingInvitationsBlock : IBaseEvent;
