/*
 * Implements the token storage contract for the service: getting and setting a token both throw
 * NotSupportedException, so no token is ever held or returned.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Security.Contracts.Models;

namespace LorbeRel.Service.Authorization;

internal class TokenStorage : ITokenStorage
{
    public Task<Token> GetToken()
    {
        throw new NotSupportedException("TODO WVPN-8862");
    }

    public Task SetToken(Token token)
    {
        throw new NotSupportedException("TODO WVPN-8862");
    }
}
