/*
 * Fetches the current user's orders with a GET to v1/users/orders. The request command comes from
 * HttpRequestCommandFactory.CreateAuthorized and is run by the injected IHttpRequestProcessor. The
 * outcome is copied into a UserOrdersApiResponse.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class UserOrdersProvider:IUserOrdersProvider
{
    private readonly ILogger<UserOrdersProvider> _logger;
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserOrdersProvider(ILogger<UserOrdersProvider> logger, IHttpRequestProcessor httpRequestProcessor)
    {
        _logger = logger;
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserOrdersApiResponse> GetUserOrders(CancellationToken ct)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized("v1/users/orders", HttpMethod.Get);
        // ConfigureAwait(false) lets the method continue on any thread instead of the caller's
        // context.
        var result = await _httpRequestProcessor.Execute<Order[]>(command, ct).ConfigureAwait(false);
        // A null Data becomes an empty array, so callers can loop over Orders without a null
        // check. IsSuccess and StatusCode still tell a failed call apart from a user with no
        // orders.
        var orders = result.Data ?? Array.Empty<Order>();
        return new UserOrdersApiResponse
        {
            Orders = orders,
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            IsSuccess = result.IsSuccess
        };
    }
}
