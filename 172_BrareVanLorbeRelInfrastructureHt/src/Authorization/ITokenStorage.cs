/*
 * Reads and writes the current token, which TokenService reads and replaces under its lock.
 */
using BrareVan.LorbeRel.Security.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization
{
    public interface ITokenStorage
    {
        Task<Token> GetToken();
        Task SetToken(Token token);
    }
}
