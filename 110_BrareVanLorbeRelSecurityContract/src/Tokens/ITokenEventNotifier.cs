/*
 * Reports token lifecycle events, with separate signals for a token that was updated and a token
 * found invalid.
 */
using BrareVan.LorbeRel.Security.Contracts.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

public interface ITokenEventNotifier
{
    void TokenUpdated(Token token);
    void TokenInvalid(Token token);
}
