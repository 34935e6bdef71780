/*
 * Contract for asynchronously reading a possibly null token and storing one.
 */
using BrareVan.LorbeRel.Security.Contracts.Models;

namespace BrareVan.LorbeRel.Security.Tokens;

public interface ITokenStorage
{
    Task<Token?> GetToken();

    Task SetToken(Token token);
}
