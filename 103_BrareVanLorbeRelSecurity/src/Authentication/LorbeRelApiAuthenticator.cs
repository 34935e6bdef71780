/*
 * Authenticates a user against the remote account APIs and builds the signed-in user's profile.
 * Login and registration both go through IdentificationInitiated, which requests login info with a
 * 60-second limit and turns failures into an ApiResultType instead of throwing. GetCurrentUser
 * first checks that a renewal token exists. It then starts the user, credentials, services,
 * payments and orders calls at once, each wrapped in a Polly retry policy, and combines their
 * results into one User. A failure in any of the first three calls fails the whole result, while
 * payments and orders fall back to empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using BrareVan.LorbeRel.Security.Authentication.Api;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Security.UserData.Api;
using BrareVan.LorbeRel.Security.UserData.Contracts;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Extensions;
using Polly;
using ServicesCredentials = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.ServicesCredentials;
using ServiceType = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.ServiceType;
using UserDto = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.User;

namespace BrareVan.LorbeRel.Security.Authentication
{
    internal class LorbeRelApiAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Counts retries, not attempts: with 2, the credentials and services calls run at most
        /// three times, waiting RetryTimeout before each retry.
        /// </summary>
        private const int UserServicesCallRetryCount = 2;
        private readonly IUserDataApiClient _userDataApiClient;
        private readonly IAuthenticationApiClient _authenticationApiClient;
        private readonly IUserLoginLogger _userLoginLogger;
        private readonly ICrashReporting _crashReporting;
        private readonly IAffiliatesRepository _affiliatesRepository;
        private readonly IUserTokenProvider _userTokenProvider;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Fixed delay before every retry in ResilientApiAction. With the default 5 seconds and 5
        /// retries, a call that keeps failing spends 25 seconds waiting on top of its six attempts.
        /// </summary>
        public TimeSpan RetryTimeout { get; set; } = TimeSpan.FromSeconds(5);

        public LorbeRelApiAuthenticator(
            IAuthenticationApiClient authenticationApiClient,
            IUserDataApiClient userDataApiClient,
            ICrashReporting crashReporting,
            IAffiliatesRepository affiliatesRepository,
            IUserLoginLogger userLoginLogger,
            IUserTokenProvider userTokenProvider)
        {
            _authenticationApiClient = authenticationApiClient;
            _crashReporting = crashReporting;
            _affiliatesRepository = affiliatesRepository;
            _userLoginLogger = userLoginLogger;
            _userTokenProvider = userTokenProvider;
            _userDataApiClient = userDataApiClient;
        }

        public async Task<LoginResult> LoginInitiated()
        {
            return await IdentificationInitiated(
                LoginPreferredFlow.Login.GetDescription(),
                LoginRedirectFlow.Default.GetDescription()).ConfigureAwait(false);
        }

        public async Task<LoginResult> RegistrationInitiated()
        {
            // Meshnet builds keep the default redirect, while other builds redirect to sign-up.
            return await IdentificationInitiated(
                LoginPreferredFlow.Registration.GetDescription(),
                _affiliatesRepository.IsMeshnetBuild
                    ? LoginRedirectFlow.Default.GetDescription()
                    : LoginRedirectFlow.Signup.GetDescription()).ConfigureAwait(false);
        }

        public async Task<CurrentUserResult> GetCurrentUser()
        {
            // The 240-second token is passed to every API call that FetchUserFromApi makes; errors
            // become a result type here rather than being rethrown.
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(240)))
            {
                try
                {
                    return await GetCurrentUser(cts.Token).ConfigureAwait(false);
                }
                catch (LorbeRelAPITokenException ex) when (ex.Type == LorbeRelAPITokenExceptionType.Unauthorized)
                {
                    // An unauthorized token maps to InvalidToken and is only logged, without a
                    // crash report.
                    _userLoginLogger.Log(ex);
                    return new CurrentUserResult { ResultType = MapErrorType(ex) };
                }
                catch (TaskCanceledException ex)
                {
                    // A timeout maps to Error, because MapErrorType has no branch for
                    // TaskCanceledException.
                    _userLoginLogger.Log(ex);
                    _log.Error("GetCurrentUser request has failed.", ex);
                    return new CurrentUserResult { ResultType = MapErrorType(ex) };
                }
                catch (Exception ex)
                {
                    _log.Error("GetCurrentUser request has failed.", ex);
                    _userLoginLogger.Log(ex);
                    // Any other exception is crash-reported before it is mapped; a
                    // NoInternetException, for example, still yields NoInternet.
                    _crashReporting.SendException(ex, true, true);
                    _userLoginLogger.Log(ex);
                    return new CurrentUserResult { ResultType = MapErrorType(ex) };
                }
            }
        }

        [Obsolete("Drop after migration to new API finished: use ILorbeRelAuthenticator.UnAuthenticate instead.")]
        public async Task UnAuthenticate()
        {
            // Runs token deletion and then logout with the same access token. Any failure, whether
            // thrown or reported in a result, is logged here and never reaches the caller.
            var cancellationToken = CancellationToken.None;
            string accessToken;
            try
            {
                accessToken = await _userTokenProvider.GetCurrentTokenAsync(false, cancellationToken).ConfigureAwait(false);
                var tokenDeleteResult = await _authenticationApiClient.DeleteToken(accessToken, cancellationToken).ConfigureAwait(false);
                var logoutResult = await _authenticationApiClient.Logout(accessToken, cancellationToken).ConfigureAwait(false);
                // Cleared before the results are checked, so it is reset even when a call reported
                // failure.
                _userLoginLogger.UserShouldBeLoggedIn = false;

                // Logout is checked before token deletion, so when both fail only the logout error
                // reaches the log.
                if (!logoutResult.Success)
                {
                    throw new Exception("logout failed, Error: " + logoutResult.Error);
                }

                if (!tokenDeleteResult.Success)
                {
                    throw new Exception("Token Delete failed, Error: " + tokenDeleteResult.Error);
                }
            }
            catch (Exception ex)
            {
                _log.Error("UnAuthenticate API request has failed", ex);
            }
            finally
            {
                accessToken = string.Empty;
                // Runs on success and failure alike, so the stored token info is removed even when
                // the API calls fail.
                _userLoginLogger.Log("UnAuthenticate: Logging out of NA");
                await _userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
            }
        }

        private async Task<LoginResult> IdentificationInitiated(string preferredFlow, string redirectFlow)
        {
            // 60-second limit on the login-info request. A cancellation that surfaces as
            // TaskCanceledException is logged and mapped to Error without a crash report.
            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            try
            {
                return await GetLoginInfo(preferredFlow, redirectFlow, cts.Token).ConfigureAwait(false);
            }
            catch (TaskCanceledException ex)
            {
                _log.Error("{preferredFlow} request has failed.", ex, preferredFlow);
                return new LoginResult { ResultType = MapErrorType(ex) };
            }
            catch (Exception ex)
            {
                // Every other exception, including NoInternetException, is crash-reported, and its
                // result type still comes from MapErrorType.
                _log.Error("{preferredFlow} request has failed.", ex, preferredFlow);
                _crashReporting.SendException(ex, true, true);
                return new LoginResult { ResultType = MapErrorType(ex) };
            }
        }

        /// <summary>
        /// Order matters: the LorbeRelApiException branch looks at its inner exception, so a
        /// wrapped NoInternetException still maps to NoInternet rather than Error.
        /// </summary>
        private static ApiResultType MapErrorType(Exception exception)
        {
            // Examples: an Unauthorized LorbeRelAPITokenException gives InvalidToken, while a
            // TaskCanceledException or HttpRequestException falls through to Error.
            if (exception is NoInternetException)
            {
                return ApiResultType.NoInternet;
            }

            if (exception is LorbeRelApiException apiException)
            {
                return apiException.InnerException is NoInternetException
                    ? ApiResultType.NoInternet
                    : ApiResultType.Error;
            }

            if (exception is LorbeRelAPITokenException)
            {
                return ApiResultType.InvalidToken;
            }

            if (exception is BlockedEndpointException)
            {
                return ApiResultType.BlockedEndpoint;
            }

            return ApiResultType.Error;
        }

        /// <summary>
        /// Runs the call once, plus up to retryCount retries when it throws NoInternet,
        /// HttpRequest, LorbeRelApi or BlockedEndpoint exceptions; after the last try the exception
        /// escapes. A call that returns a failed Result is not retried, because only thrown
        /// exceptions trigger the policy.
        /// </summary>
        private async Task<T> ResilientApiAction<T>(Func<Task<T>> getFunc, int retryCount = 5)
        {
            try
            {
                var policy = Policy
                    .Handle<NoInternetException>()
                    .Or<HttpRequestException>()
                    .Or<LorbeRelApiException>()
                    .Or<BlockedEndpointException>()
                    .WaitAndRetryAsync(retryCount, retryAttempt => RetryTimeout);

                _log.Info("Tokens login attempt");
                // No cancellation token is given to ExecuteAsync, so the retry waits do not
                // observe one; only the wrapped call sees a token.
                return await policy.ExecuteAsync(getFunc).ConfigureAwait(false);
            }
            catch (NoInternetException ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            catch (LorbeRelApiException ex)
            {
                _log.Error("Failed to get user.", ex);
                throw;
            }
            catch (Exception ex) when (ex.IsLorbeRelApiException())
            {
                // Exceptions that IsLorbeRelApiException recognizes are wrapped in
                // LorbeRelApiException, so MapErrorType treats them as API errors.
                var apiException = new LorbeRelApiException(ex.Message, ex);
                _log.Error("Failed to get user.", apiException);
                throw apiException;
            }
            catch (LorbeRelAPITokenException ex) when (ex.Type == LorbeRelAPITokenExceptionType.Unauthorized)
            {
                throw;
            }
            catch (Exception ex)
            {
                _log.Error("Failed to get user. Unexpected exception encountered", ex);
                throw;
            }
        }

        private async Task<CurrentUserResult> GetCurrentUser(CancellationToken cancellationToken)
        {
            // A failed Result maps to a plain Error; only thrown exceptions reach the finer
            // mapping in the public GetCurrentUser.
            var userResult = await FetchUserFromApi(cancellationToken).ConfigureAwait(false);
            if (!userResult.Success)
            {
                _userLoginLogger.Log("Failed to fetch user from API. Error: [" + userResult.Error + "]");
                return new CurrentUserResult { ResultType = ApiResultType.Error };
            }

            return new CurrentUserResult { User = userResult.Value };
        }

        private async Task<LoginResult> GetLoginInfo(string preferredFlow, string redirectFlow, CancellationToken token = default)
        {
            try
            {
                // The exceptions matched below are logged and rethrown, either unchanged or
                // wrapped; IdentificationInitiated then turns them into a LoginResult.
                return await _authenticationApiClient.LoginRequest(preferredFlow, redirectFlow, token).ConfigureAwait(false);
            }
            catch (NoInternetException ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            catch (LorbeRelApiException ex)
            {
                _log.Error("Failed to initiate {preferredFlow}.", ex, preferredFlow);
                throw;
            }
            catch (TaskCanceledException ex)
            {
                _log.Error("Failed to initiate {preferredFlow}.", ex, preferredFlow);
                throw;
            }
            catch (Exception ex) when (ex.IsLorbeRelApiException())
            {
                var apiException = new LorbeRelApiException(ex.Message, ex);
                _log.Error("Failed to initiate {preferredFlow}.", apiException, preferredFlow);
                throw apiException;
            }
        }

        private async Task<Result<User>> FetchUserFromApi(CancellationToken cancellationToken)
        {
            // Without a renewal token no network call is made: the result fails at once and
            // GetCurrentUser reports Error.
            if (!await _userTokenProvider.TryFetchRenewalToken())
            {
                return Result.Fail<User>("Token not found before fetching user from API");
            }

            // All five calls start here before any is awaited, so they run concurrently. The user,
            // payments and orders calls use the default five retries, while credentials and
            // services use two.
            var getUserTask = ResilientApiAction(
                async () => await _userDataApiClient.GetCurrentUser(cancellationToken).ConfigureAwait(false));
            var getServicesCredentialsTask = ResilientApiAction(
                async () => await _userDataApiClient.GetServicesCredentials(cancellationToken).ConfigureAwait(false),
                UserServicesCallRetryCount);
            var getUserServicesTask = ResilientApiAction(
                async () => await _userDataApiClient.GetUserServices(cancellationToken).ConfigureAwait(false),
                UserServicesCallRetryCount);
            var getUserPaymentsTask = GetUserPayments(cancellationToken);
            var getUserOrdersTask = GetUserOrders(cancellationToken);

            // Results are checked in a fixed order (user, credentials, services) and the first
            // failure is returned; the tasks not yet awaited keep running, but their results are
            // dropped.
            Result<UserDto> userResult = await getUserTask.ConfigureAwait(false);
            if (!userResult.Success)
            {
                _log.Info("Authentication with token failed: {error}", userResult.Error);
                _userLoginLogger.Log("GetCurrentUser failed: [" + userResult.Error + "]");
                return Result.Fail<User>(userResult.Error);
            }

            Result<ServicesCredentials> servicesCredentials = await getServicesCredentialsTask.ConfigureAwait(false);
            if (!servicesCredentials.Success)
            {
                _userLoginLogger.Log("GetServicesCredentials failed: [" + servicesCredentials.Error + "]");
                return Result.Fail<User>(servicesCredentials.Error);
            }

            Result<IList<UserService>> userServicesResult = await getUserServicesTask.ConfigureAwait(false);
            if (!userServicesResult.Success)
            {
                _userLoginLogger.Log("GetUserServices failed: [" + userServicesResult.Error + "]");
                return Result.Fail<User>(userServicesResult.Error);
            }

            // Only the first DedicatedIp service supplies servers. If there is none, or its
            // details are null, the value stays null and becomes an empty array when the User is
            // built.
            DedicatedIPServer[] dedicatedIPServers = userServicesResult.Value
                .FirstOrDefault(x => x.Service.Type == ServiceType.DedicatedIp)?.Details?.Servers;

            // Every service, dedicated IP included, becomes a Subscription; ToArray runs this lazy
            // query when the User is built.
            IEnumerable<Subscription> subscriptions = userServicesResult.Value
                .Select(service => new Subscription(service.Service.Name, service.CreatedAt, service.ExpiresAt, service.Service.Type));

            // Only one protocol entry is built, holding the private key from the credentials
            // response under "private_key".
            var vpnCredentials = new List<VpnCredentials>
            {
                new VpnCredentials(VpnProtocol.ValsaLia, new Dictionary<string, string>
                {
                    { "private_key", servicesCredentials.Value.ValsaLiaPrivateKey }
                })
            };

            // The password is converted to a SecureString before it is stored in the connection
            // credentials.
            var credentials = new VpnConnectionCredentials(
                servicesCredentials.Value.Username,
                servicesCredentials.Value.Password.ToSecureString(),
                vpnCredentials);

            // Awaited last. Both methods catch every exception and fall back to empty lists, so
            // payment and order errors cannot fail the login.
            List<PaymentRoot> userPayments = await getUserPaymentsTask.ConfigureAwait(false);
            List<Order> userOrders = await getUserOrdersTask.ConfigureAwait(false);

            _userLoginLogger.Log("Returning AUTHENTICATED user object to the app");
            return Result.Ok(new User(
                userResult.Value.Id,
                credentials,
                userResult.Value.Username,
                subscriptions.ToArray(),
                userResult.Value.Email,
                userPayments,
                userOrders,
                userResult.Value.CreatedAt,
                dedicatedIPServers ?? Array.Empty<DedicatedIPServer>()));
        }

        /// <summary>
        /// A failed Result and a thrown exception both produce an empty list; only a thrown
        /// exception is crash-reported, wrapped in UserPaymentsException.
        /// </summary>
        private async Task<List<PaymentRoot>> GetUserPayments(CancellationToken token)
        {
            try
            {
                var paymentsResult = await ResilientApiAction(
                    async () => await _userDataApiClient.GetUserPayments(token).ConfigureAwait(false)).ConfigureAwait(false);

                if (paymentsResult.Success)
                {
                    return paymentsResult.Value;
                }

                _log.Error("Failed to fetch user payment history: {paymentsResultError}", paymentsResult.Error);
                return new List<PaymentRoot>();
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new UserPaymentsException("Failed to fetch user payment history!", ex), true, true);
                _log.Error("Failed to fetch user payment history!", ex);
                return new List<PaymentRoot>();
            }
        }

        /// <summary>
        /// Works like GetUserPayments: any failure yields an empty list, and only thrown exceptions
        /// are crash-reported, wrapped in UserOrderException.
        /// </summary>
        private async Task<List<Order>> GetUserOrders(CancellationToken token)
        {
            try
            {
                var ordersResult = await ResilientApiAction(
                    () => _userDataApiClient.GetUserOrders(token)).ConfigureAwait(false);

                if (ordersResult.Success)
                {
                    return ordersResult.Value;
                }

                _log.Error("Failed to fetch user order history: {ordersResultError}", ordersResult.Error);
                return new List<Order>();
            }
            catch (Exception ex)
            {
                _crashReporting.SendException(new UserOrderException("Failed to fetch user order history!", ex), true, true);
                _log.Error("Failed to fetch user order history!", ex);
                return new List<Order>();
            }
        }
    }
}
