/*
 * An empty UI event signalling that a new authentication error is waiting in the queue.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Authentication.ErrorsRepository;

public class AuthenticationErrorOccurred : IUiEvent
{
}
