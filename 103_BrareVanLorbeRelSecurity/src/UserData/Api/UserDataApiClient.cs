/*
 * Gives token-checked access to the user-data endpoints by wrapping each call of the bare API
 * client in ITokenChecker. Every public method passes a lambda that takes the user token string
 * and calls the matching bare-client method. The token checker supplies that token, and may run
 * the lambda a second time after an expired access token. The same cancellation token goes both to
 * the checker and into each bare call, so cancelling stops both the token lookup and the request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Authentication.Api.Contracts;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.UserData.Contracts;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ApiRequestEvents;
using LorbeRel.Infrastructure;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Security.UserData.Api
{
    /// <summary>
    /// This class holds no state of its own. It only routes through _tokenChecker, so all retry and
    /// invalid-token handling lives there.
    /// </summary>
    internal class UserDataApiClient : IUserDataApiClient
    {
        private readonly IUserDataBareApiClient _userDataBareApiClient;
        private readonly ITokenChecker _tokenChecker;

        public UserDataApiClient(
            IUserDataBareApiClient userDataBareApiClient,
            ITokenChecker tokenChecker)
        {
            _userDataBareApiClient = userDataBareApiClient;
            _tokenChecker = tokenChecker;
        }

        public Task<Result<List<Order>>> GetUserOrders(CancellationToken ct = default)
        {
            // The lambda captures ct, so a retried call made by the token checker is cancelled by
            // the same token as the first attempt.
            return TokenCheck(
                userToken => _userDataBareApiClient.GetUserOrders(userToken, ct), ct);
        }

        public Task<Result<IList<UserService>>> GetUserServices(CancellationToken ct = default)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetUserServices(userToken, ct), ct);
        }

        public Task<Result<IList<UserAlert>>> GetUserAlerts(CancellationToken ct = default)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetUserAlerts(userToken, ct), ct);
        }

        public Task<Result<MultifactorAuthenticationStatusResult>> GetMultifactorAuthenticationStatus(
            CancellationToken ct = default)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetMultifactorAuthenticationStatus(userToken, ct), ct);
        }

        public Task<Result<List<PaymentRoot>>> GetUserPayments(CancellationToken ct = default)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetUserPayments(userToken, ct), ct);
        }

        /// <summary>
        /// Unlike the other methods, this one has no default for ct, so callers must pass a
        /// cancellation token.
        /// </summary>
        public Task<Result<TrustedPassToken>> GetTrustedPassToken(CancellationToken ct)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetTrustedPassToken(userToken, ct), ct);
        }

        public Task<Result<User>> GetCurrentUser(CancellationToken ct = default)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetCurrentUser(userToken, ct), ct);
        }

        public Task<Result<ServicesCredentials>> GetServicesCredentials(CancellationToken ct = default)
        {
            return TokenCheck(
                userToken => _userDataBareApiClient.GetServicesCredentials(userToken, ct), ct);
        }

        /// <summary>
        /// A thin pass-through, so each public method reads the same way; it adds no behavior
        /// beyond _tokenChecker.TokenCheck.
        /// </summary>
        private Task<T> TokenCheck<T>(Func<string, Task<T>> functionToExecute, CancellationToken ct = default)
        {
            return _tokenChecker.TokenCheck(functionToExecute, ct);
        }
    }
}
