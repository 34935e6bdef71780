using BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;

namespace BrareVan.LorbeRel.Security.Authentication.Commands
{
    /// <param name="Token">Token used to override access for user.</param>
    public sealed record OverrideToken(AccessToken Token);
}
