using System;

namespace BrareVan.LorbeRel.Security.Authentication.Commands
{
    /// <param name="AccessToken">Token used for authentication of api requests</param>
    /// <param name="RenewalToken">Token used for renewal of api token</param>
    /// <param name="ExpirationDate">
    /// Date that holds information if api token is still valid.
    /// Use DateTime.MinValue to force update of access token.
    /// </param>
    public sealed record SaveToken(string AccessToken, string RenewalToken, DateTimeOffset ExpirationDate);
}
