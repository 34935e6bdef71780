/*
 * Calls the user-data REST endpoints with an explicit authorization token and turns each response
 * into a Result. Most methods simply build a request, attach the token header and validate and
 * deserialize the response. The services, current-user and services-credentials calls first raise
 * a timing event on the messaging bus, built from the response and its parsed DNS resolve time.
 * The credentials call also checks the returned values: an empty username or password throws. An
 * empty private key sends a formatted exception to crash reporting while the result is still
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Authentication.Api.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.UserData.Contracts;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ApiRequestEvents;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Security.UserData.Api
{
    /// <summary>
    /// Each method takes the token string as an argument and does not refresh it. Token retries are
    /// handled by the wrapping UserDataApiClient.
    /// </summary>
    internal class UserDataBareApiClient : IUserDataBareApiClient
    {
        private readonly HttpClient _httpClient;
        private readonly IMessagingBus _messagingBus;
        private readonly ICrashReporting _crashReporting;

        public UserDataBareApiClient(
            HttpClient httpClient,
            IMessagingBus messagingBus,
            ICrashReporting crashReporting)
        {
            _httpClient = httpClient;
            _messagingBus = messagingBus;
            _crashReporting = crashReporting;
        }

        /// <summary>
        /// This is the only request here built as a POST; every other endpoint in this class uses
        /// GET.
        /// </summary>
        public async Task<Result<TrustedPassToken>> GetTrustedPassToken(string authenticationToken, CancellationToken token)
        {
            return await ApiRequestBuilder
                .CreatePostRequest("v1/users/oauth/tokens/trusted")
                .WithAuthorizationHeader(authenticationToken)
                .ValidateAndDeserializeResponseWithToken<TrustedPassToken>(_httpClient, token)
                .ConfigureAwait(false);
        }

        public async Task<Result<List<PaymentRoot>>> GetUserPayments(string authenticationToken, CancellationToken token = default)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/users/payments")
                .WithAuthorizationHeader(authenticationToken)
                .ValidateAndDeserializeResponseWithToken<List<PaymentRoot>>(_httpClient, token)
                .ConfigureAwait(false);
        }

        public async Task<Result<List<Order>>> GetUserOrders(string authenticationToken, CancellationToken token = default)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/users/orders")
                .WithAuthorizationHeader(authenticationToken)
                .ValidateAndDeserializeResponseWithToken<List<Order>>(_httpClient, token)
                .ConfigureAwait(false);
        }

        public async Task<Result<IList<UserService>>> GetUserServices(string authenticationToken, CancellationToken token = default)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/users/services")
                .WithAuthorizationHeader(authenticationToken)
                .HandleResponseWithAction(
                    _httpClient,
                    async response =>
                    {
                        // The event is raised before the response is validated, so failed
                        // responses are reported too. The event is built inside
                        // RaiseApiRequestEvent's try, so an exception while building it is
                        // swallowed as well.
                        RaiseApiRequestEvent(() =>
                            new RequestUserServicesMessagingBusEvent(ApiClientHelper.ParseDnsResolveTime(response.RequestMessage.Properties), response));
                        return await response.ValidateAndDeserializeResponseWithToken<IList<UserService>>().ConfigureAwait(false);
                    },
                    token).ConfigureAwait(false);
        }

        public async Task<Result<IList<UserAlert>>> GetUserAlerts(string authenticationToken, CancellationToken token = default)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/alerts")
                .WithAuthorizationHeader(authenticationToken)
                .ValidateAndDeserializeResponseWithToken<IList<UserAlert>>(_httpClient, token)
                .ConfigureAwait(false);
        }

        public async Task<Result<MultifactorAuthenticationStatusResult>> GetMultifactorAuthenticationStatus(string authenticationToken, CancellationToken token)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/users/oauth/mfa/status")
                .WithAuthorizationHeader(authenticationToken)
                .ValidateAndDeserializeResponseWithToken<MultifactorAuthenticationStatusResult>(_httpClient, token)
                .ConfigureAwait(false);
        }

        public async Task<Result<User>> GetCurrentUser(string authenticationToken, CancellationToken token = default)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/users/current")
                .WithAuthorizationHeader(authenticationToken)
                .HandleResponseWithAction(
                    _httpClient,
                    async response =>
                    {
                        // Same pattern as GetUserServices: raise the timing event, then validate
                        // and deserialize into a User.
                        RaiseApiRequestEvent(() =>
                            new RequestCurrentUserMessagingBusEvent(
                                ApiClientHelper.ParseDnsResolveTime(response.RequestMessage.Properties),
                                response));
                        return await response.ValidateAndDeserializeResponseWithToken<User>().ConfigureAwait(false);
                    },
                    token).ConfigureAwait(false);
        }

        public async Task<Result<ServicesCredentials>> GetServicesCredentials(string authenticationToken, CancellationToken token = default)
        {
            return await ApiRequestBuilder
                .CreateGetRequest("v1/users/services/credentials")
                .WithAuthorizationHeader(authenticationToken)
                .HandleResponseWithAction(
                    _httpClient,
                    async response =>
                    {
                        RaiseApiRequestEvent(() =>
                            new RequestServiceCredentialsMessagingBusEvent(
                                ApiClientHelper.ParseDnsResolveTime(response.RequestMessage.Properties),
                                response));
                        var result = await response.ValidateAndDeserializeResponseWithToken<ServicesCredentials>()
                            .ConfigureAwait(false);

                        // A successful response with an empty username or password is not returned
                        // as a Result. It throws an HttpRequestException from inside the response
                        // action instead.
                        if (result.Success)
                        {
                            if (string.IsNullOrEmpty(result.Value.Username) || string.IsNullOrEmpty(result.Value.Password))
                            {
                                throw new HttpRequestException("Service credentials does not exist");
                            }
                        }

                        // Only checked when result.Success is true, since result.Value is read
                        // here.
                        if (result.Success && string.IsNullOrWhiteSpace(result.Value.ValsaLiaPrivateKey))
                        {
                            // The ArgumentException is first wrapped with the response, then
                            // formatted with the credentials value, and only after that handed to
                            // crash reporting.
                            var wrappedException = await new System.ArgumentException(Exceptions.ValsaLiaEmptyPrivateKey)
                                .WrapLorbeRelApiException(response).ConfigureAwait(false);
                            var exception = await wrappedException
                                .FormatValsaLiaEmptyPrivateKeyException(response, result.Value).ConfigureAwait(false);

                            _crashReporting.SendException(exception, true, true);
                        }

                        // An empty private key is reported but does not fail the call, so the
                        // successful result, key and all, still reaches the caller.
                        return result;
                    },
                    token).ConfigureAwait(false);
        }

        /// <summary>
        /// Fire-and-forget: as async void, the caller never waits for the bus. The empty catch
        /// drops every failure, whether building or raising the event, so a broken event can never
        /// affect the API result.
        /// </summary>
        private async void RaiseApiRequestEvent(Func<Event> eventToSend)
        {
            try
            {
                await _messagingBus.RaiseEvent(eventToSend.Invoke()).ConfigureAwait(false);
            }
            catch
            {
                // nothing
            }
        }
    }
}
