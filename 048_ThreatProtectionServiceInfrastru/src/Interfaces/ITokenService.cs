using ThreatProtectionService.Core.Enums;
using System;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// Token renewal. The mangler variant takes a status code, the old token and two setters and
    /// returns an int. The other variant takes one setter and returns a RenewTokenState.
    /// </summary>
    public interface ITokenService
    {
        int RenewManglerAccessToken(int statusCode, string oldToken, Action<string> callbackSetToken, Action<string> fallbackSetToken);

        RenewTokenState RenewPrineVanAccessToken(string oldToken, Action<string> setToken);
    }
}
