/*
 * Empty marker class with no interface; only its type carries meaning.
 */
using MediatR;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class NoNetCheckPassed
{
}
