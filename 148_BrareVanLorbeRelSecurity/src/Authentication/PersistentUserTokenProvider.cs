/*
 * Holds the user's session tokens in fields and mirrors the renewal token into the credential
 * store. Writes go through OverrideToken, which sets the fields, saves the renewal token, raises
 * TokenUpdated with the new access token and publishes AccessTokenInStorageUpdated. Removal clears
 * the fields, deletes the stored entry and publishes the same event with a null token. A static
 * semaphore serializes OverrideTokenAsync and RemoveTokenInfoAsync across all instances. Reads
 * load the renewal token from the store when the field is empty, and an expiry of
 * DateTime.MinValue means no expiry is known.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.Liberation.CredentialManager.Credential;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Security.Authentication
{
    /// <summary>
    /// Keeps the access token and expiry in memory only. The renewal token is also written to the
    /// credential store under "LorbeRel/RenewToken", so it survives restarts.
    /// </summary>
    internal class PersistentUserTokenProvider : IUserTokenProvider
    {
        /// <summary>
        /// Static, so the lock is shared by every instance of the provider rather than held per
        /// object; a count of 1 makes it a mutual-exclusion lock.
        /// </summary>
        private static readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);
        private ICredentialManagerWrapper _credentialManager;
        private IEventSource _eventSource;
        private readonly ILogger _log;

        private string _accessToken;
        /// <summary>
        /// DateTime.MinValue is the sentinel for no known expiry; it is set at construction and
        /// again after removal.
        /// </summary>
        private DateTime _expiresAt;
        private string _renewToken;

        public PersistentUserTokenProvider(ICredentialManagerWrapper credentialManager,
            ILogger<PersistentUserTokenProvider> logger,
            IEventSource eventSource)
        {
            _credentialManager = credentialManager;
            _eventSource = eventSource;
            _log = logger;
            _expiresAt = DateTime.MinValue;
        }

        public event EventHandler<string> TokenUpdated;

        public Task<UserSessionToken> GetCurrentTokenAsync()
        {
            if (string.IsNullOrEmpty(_renewToken))
            {
                // TryFetchRenewalToken does its work synchronously. Although its task is
                // discarded, a renewal token found in the store is already in _renewToken when the
                // result below is built.
                _ = TryFetchRenewalToken();
            }

            // Null fields become empty strings. MinValue is mapped explicitly to
            // DateTimeOffset.MinValue instead of going through the implicit DateTime conversion,
            // which treats an unspecified-kind value as local time. Any other expiry is UTC-kind
            // and converts with a zero offset.
            return Task.FromResult(
                new UserSessionToken(
                    _accessToken ?? string.Empty,
                    _renewToken ?? string.Empty,
                    _expiresAt == DateTime.MinValue ? DateTimeOffset.MinValue : _expiresAt));
        }

        /// <summary>
        /// This path skips the semaphore, unlike OverrideTokenAsync. The offset is first converted
        /// to UTC, and the result is then marked as UTC.
        /// </summary>
        public Task Save(string accessToken, string renewalToken, DateTimeOffset expirationDate)
        {
            var accessTokenInfo = new AccessToken()
            {
                RenewToken = renewalToken,
                Token = accessToken,
                ExpiresAt = expirationDate.UtcDateTime
            };

            return OverrideToken(accessTokenInfo);
        }

        public async Task RemoveTokenInfoAsync()
        {
            // Waits without a timeout or cancellation, so a caller blocks until any running
            // override or removal releases the lock.
            await _semaphoreSlim.WaitAsync().ConfigureAwait(false);

            try
            {
                await RemoveTokenInfo().ConfigureAwait(false);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Exceptions are logged and returned as a faulted task, so callers can tell whether the
        /// stored token was actually deleted.
        /// </summary>
        private Task RemoveTokenInfo()
        {
            try
            {
                _log.LogInformation($"Token removal started");

                _accessToken = null;
                _renewToken = null;
                _expiresAt = DateTime.MinValue;
                _credentialManager.Delete("LorbeRel/RenewToken");

                _log.LogInformation($"Token removed");

                // _accessToken is null at this point, so the event signals that no token is
                // stored. The publish task is passed to SafeIgnore with the logger rather than
                // awaited.
                _eventSource.Publish(new AccessTokenInStorageUpdated(_accessToken)).SafeIgnore(_log);
            }
            catch (Exception exception)
            {
                _log.LogErrorReport(exception, $"Failed to Remove token info");
                return Task.FromException(exception);
            }

            return Task.CompletedTask;
        }

        public async Task OverrideTokenAsync(AccessToken token)
        {
            await _semaphoreSlim.WaitAsync();

            try
            {
                await OverrideToken(token);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        public Task<bool> TryFetchRenewalToken()
        {
            var result = false;

            try
            {
                // Only an empty or whitespace field triggers a store read, and a missing
                // credential leaves the field null. Any exception is logged and reported as false,
                // never thrown.
                if (string.IsNullOrWhiteSpace(_renewToken))
                {
                    var temp = _credentialManager.Get("LorbeRel/RenewToken");
                    _renewToken = temp?.Secret;
                }

                result = !string.IsNullOrWhiteSpace(_renewToken);
            }
            catch (Exception ex)
            {
                _log.LogError(ex, ex.Message);
            }

            return Task.FromResult(result);
        }

        private Task OverrideToken(AccessToken token)
        {
            try
            {
                _log.LogInformation($"Token update started");

                _accessToken = token.Token;
                _renewToken = token.RenewToken;
                // SpecifyKind relabels the value as UTC without shifting it. An expiry passed by
                // Save was already converted through UtcDateTime, so it keeps its instant.
                _expiresAt = DateTime.SpecifyKind(token.ExpiresAt, DateTimeKind.Utc);

                // The store is written before TokenUpdated fires, so handlers run after the
                // renewal token is saved. If this call throws, the fields are already updated,
                // neither notification is sent, and the exception is only logged.
                _credentialManager.Save("LorbeRel/RenewToken", null, token.RenewToken);

                _log.LogInformation($"Token updated");
                TokenUpdated?.Invoke(this, _accessToken);

                _eventSource.Publish(new AccessTokenInStorageUpdated(_accessToken)).SafeIgnore(_log);
            }
            catch (Exception exception)
            {
                _log.LogError(exception, exception.Message);
            }

            return Task.CompletedTask;
        }
    }
}
