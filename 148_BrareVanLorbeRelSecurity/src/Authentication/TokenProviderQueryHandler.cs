/*
 * Answers the GetCurrentToken query with the provider's current session token. The handler is
 * added to the query target in the constructor and removed in Dispose, so it answers only between
 * those two points.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication
{
    public class TokenProviderQueryHandler : IDisposable
    {
        private readonly IQueryTarget _queries;
        private readonly IUserTokenProvider _userTokenProvider;

        public TokenProviderQueryHandler(IUserTokenProvider userTokenProvider, IQueryTarget queries)
        {
            _userTokenProvider = userTokenProvider;
            _queries = queries;

            _queries.Add<GetCurrentToken, Token>(Query);
        }

        public async Task<Token> Query(GetCurrentToken query, CancellationToken ct)
        {
            // The query object and cancellation token are not used. The three token fields are
            // copied across unchanged, including any empty strings and MinValue expiry the
            // provider returns.
            var userToken = await _userTokenProvider.GetCurrentTokenAsync().ConfigureAwait(false);

            return new Token(userToken.AccessToken, userToken.RenewalToken, userToken.ExpirationDate);
        }

        public void Dispose()
        {
            _queries.Remove<GetCurrentToken, Token>();
        }
    }
}
