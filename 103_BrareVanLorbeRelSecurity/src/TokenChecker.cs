/*
 * Runs a caller-supplied request with the current user token and turns token errors into one
 * retry, a logged rethrow or a bus notification. TokenCheck gets a token from the token provider
 * with the flag false, then passes it to the caller's function. An AccessTokenExpired error leads
 * to one more attempt, with a token requested using the flag true. Renewal-token errors and a
 * failed retry are rethrown. A BadRequest or NotFound response also publishes UserTokenInvalid
 * through the messaging bus. Every error is written to both the memory logger and the class file
 * logger.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications.Login;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace BrareVan.LorbeRel.Security
{
    internal class TokenChecker : ITokenChecker
    {
        private readonly IMessagingBus _messagingBus;
        private readonly IUserLoginLogger _userLoginLogger;
        private readonly IUserTokenProvider _userTokenProvider;

        /// <summary>
        /// Paired with _fileLogger below: each error path in this class writes the same message to
        /// both.
        /// </summary>
        private readonly ILog _memoryLogger = LogProvider.GetLogger("MemoryLogger");
        private readonly ILog _fileLogger = LogProvider.GetCurrentClassLogger();

        public TokenChecker(
            IUserTokenProvider userTokenProvider, IMessagingBus messagingBus,
            IUserLoginLogger userLoginLogger)
        {
            _userTokenProvider = userTokenProvider;
            _messagingBus = messagingBus;
            _userLoginLogger = userLoginLogger;
        }

        /// <summary>
        /// The try covers the token lookup as well as the caller's function, so a
        /// LorbeRelAPITokenException from either one lands in the switch below. The caller's
        /// function may therefore run twice: once with the first token, and once more after
        /// AccessTokenExpired.
        /// </summary>
        public async Task<T> TokenCheck<T>(Func<string, Task<T>> functionToExecute, CancellationToken token = default)
        {
            try
            {
                var userToken = await _userTokenProvider.GetCurrentTokenAsync(false, token).ConfigureAwait(false);
                return await functionToExecute.Invoke(userToken).ConfigureAwait(false);
            }
            catch (LorbeRelAPITokenException ex)
            {
                switch (ex.Type)
                {
                    // Only this case retries, and only once. The retry sits in its own try, so an
                    // exception from it goes to the inner catch and never reaches this switch
                    // again.
                    case LorbeRelAPITokenExceptionType.AccessTokenExpired:
                    {
                        try
                        {
                            _memoryLogger.Error("Token check failed. Type {0}", ex.Type);
                            _fileLogger.Error("Token check failed. Type {0}", ex.Type);
                            _userLoginLogger.Log("TokenCheck: Access token expired. Retrying");
                            var userToken = await _userTokenProvider.GetCurrentTokenAsync(true, token).ConfigureAwait(false);
                            return await functionToExecute.Invoke(userToken).ConfigureAwait(false);
                        }
                        catch (LorbeRelAPITokenException exception)
                        {
                            _userLoginLogger.Log("TokenCheck: Either token not found or expired. Calling UserTokenInvalid handler");
                            // A missing ResponseMessage gives null, which matches neither status,
                            // so nothing is published. Any other status code also skips the
                            // notification, but the exception is still rethrown.
                            if (exception.ResponseMessage?.StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.NotFound)
                            {
                                PublishUserTokenInvalid();
                            }

                            _memoryLogger.Error("access token is not valid and renewal token fails :/ Probably someone else renewed token");
                            _fileLogger.Error("access token is not valid and renewal token fails :/ Probably someone else renewed token");
                            // The bare throw rethrows the retry's exception, not the first
                            // AccessTokenExpired one, and keeps its stack trace.
                            throw;
                        }
                    }

                    // Both renewal-token failures share one path with no retry. They log, notify
                    // on BadRequest or NotFound, then rethrow the original exception.
                    case LorbeRelAPITokenExceptionType.RenewTokenExpired:
                    case LorbeRelAPITokenExceptionType.RenewTokenNotExists:
                    {
                        _memoryLogger.Error("Token check failed. Type {0}", ex.Type);
                        _fileLogger.Error("Token check failed. Type {0}", ex.Type);
                        _userLoginLogger.Log("TokenCheck: Either token not found or expired. Calling UserTokenInvalid handler");
                        if (ex.ResponseMessage?.StatusCode is HttpStatusCode.BadRequest or HttpStatusCode.NotFound)
                        {
                            PublishUserTokenInvalid();
                        }

                        throw;
                    }

                    default:
                    {
                        // Token exception types not listed above become an
                        // ArgumentOutOfRangeException, with the original exception as its inner
                        // exception.
                        throw new ArgumentOutOfRangeException(nameof(LorbeRelAPITokenExceptionType), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Because this method is async void, TokenCheck does not wait for the event to be raised
        /// before it rethrows. Any bus failure must be caught here, since no caller can observe it.
        /// </summary>
        private async void PublishUserTokenInvalid()
        {
            try
            {
                await _messagingBus.RaiseEvent(
                    new UserTokenInvalid()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _memoryLogger.Error(ex);
                _fileLogger.Error(ex);
            }
        }
    }
}
