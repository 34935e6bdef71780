/*
 * Contract for taking an exchange token string that a caller pushes in.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Authentication
{
    public interface IRequireExchangeToken
    {
        void SetExchangeToken(string token);
    }
}
