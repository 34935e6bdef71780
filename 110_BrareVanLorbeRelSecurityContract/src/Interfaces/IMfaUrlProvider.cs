/*
 * Contract that asynchronously builds the URI for an MFA deep link of the given type.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Mfa;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Interfaces
{
    public interface IMfaUrlProvider
    {
        public Task<Uri> GetMfaUrl(MFADeepLinkType type);
    }
}
