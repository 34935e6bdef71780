/*
 * Wraps the family device service's HTTP endpoints for reading user groups, registering this PC as
 * a device, posting events and setting feature states. Each public method builds an authorized
 * request command under the v1 paths, adds a JSON body where one is needed and asks for error-body
 * parsing. It then runs the command through the injected processor and turns the HttpRequestResult
 * into a small result record. On failure, ToFailure sorts the error into device limit reached,
 * rejected or temporary. The class keeps no mutable state of its own.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed class FamilyApiClient : IFamilyApiClient
{
    private const string DevicesResource = "v1/devices";

    private const string DeviceOs = "windows";
    private const string DeviceType = "pc";
    /// <summary>
    /// ToFailure maps this error-body code to DeviceLimitReached before any status-based sorting.
    /// </summary>
    private const int DeviceLimitExceededCode = 910006;

    private readonly IHttpRequestProcessor httpRequestProcessor;

    public FamilyApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        this.httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UserGroupsResult> GetUserGroups(CancellationToken cancellationToken)
    {
        var command = HttpRequestCommandFactory.CreateAuthorized((ResourceUri)"v1/users/groups", HttpMethod.Get)
            .WithErrorResponse();
        var result = await httpRequestProcessor.Execute<UserGroupContract[]>(command, cancellationToken).ConfigureAwait(false);
        // A successful call with a null body still gives an empty array. A failed call pairs an
        // empty array with the error text.
        return result.IsSuccess
            ? new UserGroupsResult(result.Data ?? System.Array.Empty<UserGroupContract>(), null)
            : new UserGroupsResult(System.Array.Empty<UserGroupContract>(), DescribeError(result));
    }

    public async Task<DeviceRegistrationResult> RegisterDevice(
        string hardwareIdentifier,
        string name,
        CancellationToken cancellationToken)
    {
        var command = HttpRequestCommandFactory
            .CreateAuthorized((ResourceUri)DevicesResource, HttpMethod.Post)
            .WithObjectBody(new DeviceRegistrationRequest(hardwareIdentifier, DeviceOs, DeviceType, name))
            .WithErrorResponse();

        var result = await httpRequestProcessor.Execute<DeviceContract>(command, cancellationToken).ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            return new DeviceRegistrationResult(
                null,
                DescribeError(result),
                ToFailure(result),
                result.Exception);
        }

        // A success whose body has no uuid, or an empty one, is still reported as a Rejected
        // failure with no exception, so a successful result never carries an empty DeviceId.
        var uuid = result.Data?.Uuid;
        return uuid is not null and not ""
            ? new DeviceRegistrationResult(uuid, null)
            : new DeviceRegistrationResult(null, "The response contains no device uuid", FamilyApiFailure.Rejected);
    }

    private static FamilyApiFailure ToFailure(HttpRequestResult result)
    {
        // The device-limit code is checked first, so any response carrying it counts as
        // DeviceLimitReached whatever its status or error type.
        if (result.ErrorResponse is { Code: DeviceLimitExceededCode })
        {
            return FamilyApiFailure.DeviceLimitReached;
        }

        return IsRejection(result) ? FamilyApiFailure.Rejected : FamilyApiFailure.Temporary;
    }

    public async Task<FamilyApiResult> SendEvents(string deviceId, EventContract[] events, CancellationToken cancellationToken)
    {
        var command = HttpRequestCommandFactory
            .CreateAuthorized(
                new ResourceUriBuilder(DevicesResource).AddSegment(deviceId, true).AddSegment("events", false).Build(),
                HttpMethod.Post)
            .WithObjectBody(new EventsRequest(events))
            .WithErrorResponse();

        return ToResult(await httpRequestProcessor.Execute(command, cancellationToken).ConfigureAwait(false));
    }

    public async Task<FamilyApiResult> UpdateFeatureState(
        string deviceId,
        string featureIdentifier,
        FeatureStateContract state,
        CancellationToken cancellationToken)
    {
        var command = HttpRequestCommandFactory
            .CreateAuthorized(
                new ResourceUriBuilder(DevicesResource)
                    .AddSegment(deviceId, true)
                    .AddSegment("features", false)
                    .AddSegment(featureIdentifier, false)
                    .Build(),
                HttpMethod.Put)
            .WithObjectBody(state)
            .WithErrorResponse();

        return ToResult(await httpRequestProcessor.Execute(command, cancellationToken).ConfigureAwait(false));
    }

    private static FamilyApiResult ToResult(HttpRequestResult result)
    {
        // Every success returns the shared Success instance instead of allocating a new record.
        return result.IsSuccess
            ? FamilyApiResult.Success
            : new FamilyApiResult(DescribeError(result), ToFailure(result), result.Exception);
    }

    private static bool IsRejection(HttpRequestResult result)
    {
        // Auth-related error types count as rejections, and so do HTTP errors with 4xx statuses
        // other than 408 and 429. For example, 404 gives true, while 429 or 503 gives false. Any
        // other error type also gives false, which ToFailure turns into Temporary.
        return result.ErrorType switch
        {
            ErrorType.Unauthorized or ErrorType.InvalidToken or ErrorType.InvalidOrExpiredToken => true,
            ErrorType.HttpError => result.StatusCode is >= HttpStatusCode.BadRequest and < HttpStatusCode.InternalServerError
                and not HttpStatusCode.RequestTimeout and not HttpStatusCode.TooManyRequests,
            _ => false
        };
    }

    private static string DescribeError(HttpRequestResult result)
    {
        // Without a parsed error body, the text is the error type followed by the status, and
        // TrimEnd drops the trailing space if the status renders as empty text. With an error
        // body, the text is the status, then the error code and message.
        return result.ErrorResponse is null
            ? $"{result.ErrorType} {result.StatusCode}".TrimEnd()
            : $"{result.StatusCode}, {result.ErrorResponse.Code} {result.ErrorResponse.Message}";
    }
}
