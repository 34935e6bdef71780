/*
 * Implements IUserTokenProvider by sending each token operation as an IPC query through the
 * publisher, so this class keeps no token state of its own. Each method publishes a message and
 * awaits a typed reply. The bool replies to save, remove and override are not returned to callers;
 * only TryFetchRenewalToken returns its bool. Updates flow the other way: the constructor
 * subscribes to TokenUpdated messages and re-raises each one as the TokenUpdated event, carrying
 * only the token string.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Models;
using BrareVan.LorbeRel.Security.Authentication.Commands;
using BrareVan.LorbeRel.Security.Authentication.Queries;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;
using Melranex.Communication.Ipc.Discovery.PubSub;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace BrareVan.LorbeRel.Security.Authentication
{
    internal class PersistentUserTokenProviderProxy : IUserTokenProvider
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ISubscriber _subscriber;
        private readonly  IPublisher _publisher;

        public event EventHandler<string> TokenUpdated;

        public PersistentUserTokenProviderProxy(ISubscriber subscriber, IPublisher publisher)
        {
            _subscriber = subscriber;
            _publisher = publisher;
            // Subscribed once in the constructor, so updates are forwarded from the moment the
            // instance is created.
            _subscriber.Subscribe<TokenUpdated>(OnTokenUpdated);
        }

        private Task OnTokenUpdated(TokenUpdated arg)
        {
            // With no handlers attached, the message is simply dropped.
            TokenUpdated?.Invoke(this, arg.Token);
            return Task.CompletedTask;
        }

        public async Task<string> GetCurrentTokenAsync(bool force = false, CancellationToken cancellationToken = default)
        {
            var response = await _publisher.Query<GetCurrentToken, string>(new GetCurrentToken()).ConfigureAwait(false);
            _log.Debug("Got token response");
            return response;
        }

        public async Task<(string accessToken, string renewalToken, DateTimeOffset expiresAt)> GetCurrentTokenAsyncV2()
        {
            Token token = await _publisher.Query<GetCurrentTokenV2, Token>(new GetCurrentTokenV2()).ConfigureAwait(false);
            _log.Debug("Got token response");
            // The V2 reply is unpacked into a tuple of access token, renewal token and expiry.
            return (token.AccessToken, token.RenewalToken, token.ExpiresAt);
        }

        public async Task Save(string accessToken, string renewalToken, DateTimeOffset expirationDate)
        {
            // The bool reply is awaited but discarded, so the caller cannot tell whether saving
            // succeeded.
            await _publisher.Query<SaveToken, bool>(new SaveToken(accessToken, renewalToken, expirationDate)).ConfigureAwait(false);
        }

        public Task RemoveTokenInfoAsync()
        {
            return _publisher.Query<RemoveTokenInfo, bool>(new RemoveTokenInfo());
        }

        public Task OverrideTokenAsync(AccessToken token)
        {
            return _publisher.Query<OverrideToken, bool>(new OverrideToken(token));
        }

        public Task<bool> TryFetchRenewalToken()
        {
            return _publisher.Query<TryFetchRenewalToken, bool>(new TryFetchRenewalToken());
        }
    }
}
