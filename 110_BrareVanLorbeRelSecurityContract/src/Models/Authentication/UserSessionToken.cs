/*
 * Mutable session token holder: the constructor sets the access token, renewal token and expiry,
 * and each can be replaced later through its setter.
 */
using System;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public class UserSessionToken
{
    public UserSessionToken(string accessToken, string renewalToken, DateTimeOffset expirationDate)
    {
        this.AccessToken = accessToken;
        this.RenewalToken = renewalToken;
        this.ExpirationDate = expirationDate;
    }

    public string AccessToken { get; set; }
    public string RenewalToken { get; set; }
    public DateTimeOffset ExpirationDate { get; set; }
}
