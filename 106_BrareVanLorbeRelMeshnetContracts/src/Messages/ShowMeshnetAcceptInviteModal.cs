/*
 * A readonly struct message that carries an email and an invite token, both fixed at construction.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public readonly struct ShowMeshnetAcceptInviteModal(string email, string inviteToken)
{
    public string Email { get; } = email;
    public string InviteToken { get; } = inviteToken;
}
