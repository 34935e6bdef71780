/*
 * Contract for asynchronously reporting whether multi-factor authentication is enabled, disabled
 * or unknown for the user.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication
{
    public interface IMfaInformationProvider
    {
        Task<MultiFactorAuthenticationStatus> GetMfaAuthenticationStatus();
    }
}
