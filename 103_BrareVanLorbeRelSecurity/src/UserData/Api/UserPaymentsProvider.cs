/*
 * Fetches the current user's payments with a GET to v1/users/payments, using a command built by
 * CreateAuthorized and run by the injected IHttpRequestProcessor. The outcome is copied into a
 * UserPaymentsApiResponse.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal class UserPaymentsProvider:IUserPaymentsProvider
{
    private readonly ILogger<UserPaymentsProvider> _logger;
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UserPaymentsProvider(ILogger<UserPaymentsProvider> logger, IHttpRequestProcessor httpRequestProcessor)
    {
        _logger = logger;
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserPaymentsApiResponse> GetUserPayments(CancellationToken ct)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized("v1/users/payments", HttpMethod.Get);
        // The payload is read as an array of PaymentRoot, and the continuation does not return to
        // the caller's context.
        var result = await _httpRequestProcessor.Execute<PaymentRoot[]>(command, ct).ConfigureAwait(false);
        // A null Data is replaced by an empty array. Payments is therefore never null, while
        // IsSuccess, ErrorType and StatusCode still report what went wrong.
        var payments = result.Data ?? Array.Empty<PaymentRoot>();
        return new UserPaymentsApiResponse
        {
            Payments = payments,
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            IsSuccess = result.IsSuccess
        };
    }
}
