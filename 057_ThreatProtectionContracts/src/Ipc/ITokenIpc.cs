/*
 * Declares one asynchronous operation that yields an access token as a string.
 */
using System.Threading.Tasks;

namespace ThreatProtection.Contracts.Ipc
{
    public interface ITokenIpc
    {
        Task<string> GetAccessToken();
    }
}
