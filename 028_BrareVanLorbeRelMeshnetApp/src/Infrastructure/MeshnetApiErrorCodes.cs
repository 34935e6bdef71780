/*
 * Holds the numeric error codes the meshnet API returns, grouped by user, peer, invite and
 * nickname, and exposes five invite-related codes as the StatusCode enum.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

/// <summary>
/// Possible error codes from the meshnet API.
/// </summary>
internal static class MeshnetApiErrorCodes
{
    // User
    public const int InvalidCredentials = 100104;

    // Peer
    public const int PeerNotFound = 101112;
    public const int MaximumMachineCountReached = 101120;
    public const int MaximumMachinePeerCountReached = 101121;

    // Invite
    public const int InvitationAlreadyExistsForThisEmail = 101116;
    /// <summary>
    /// Invite codes interleave numerically with peer codes, so a code's group cannot be told from
    /// its number range.
    /// </summary>
    public const int MaximumPeerCountReachedOnExternalMachine = 101122;
    public const int PeerIsAlreadyVisibleToYourMachine = 101111;
    public const int EmailShouldBelongToAnotherUser = 101108;
    public const int InvalidEmail = 101101;
    public const int MaximumEmailCountReached = 101118;
    public const int InvitationNotFound = 101107;

    // Nickname
    public const int MaximumWeeklyRenamesCountReached = 101126;
    public const int NicknameAlreadyExists = 101128;
    public const int NicknameContainsForbiddenWords = 101129;
}

/// <summary>
/// The invite errors the older invite modal tells apart, as meshnet API error codes.
/// </summary>
internal enum StatusCode
{
    /// <summary>
    /// Each member takes its value from a constant above, so casting a received code such as 101111
    /// to StatusCode yields DomainRegistered; a code not listed here casts to an unnamed value
    /// rather than failing.
    /// </summary>
    DomainRegistered = MeshnetApiErrorCodes.PeerIsAlreadyVisibleToYourMachine,
    DomainAlreadyInvitedToMesh = MeshnetApiErrorCodes.InvitationAlreadyExistsForThisEmail,
    MeshnetInviteFailed = MeshnetApiErrorCodes.MaximumEmailCountReached,
    MeshnetTrafficRoutingRequired = MeshnetApiErrorCodes.MaximumPeerCountReachedOnExternalMachine,
    MeshnetMultiDeviceNotAllowed = MeshnetApiErrorCodes.MaximumMachinePeerCountReached
}
