/*
 * Wraps the Meshnet HTTP API for this machine. Each public method builds an authorized request
 * command, runs it through the injected request processor and converts the outcome into a Result
 * with DecideResult. Calls made on behalf of this machine go through CheckErrorFromApi. It passes
 * the stored local identifier into the request lambda, registers the machine and retries once when
 * that identifier is reported missing, and publishes a disable event on the maximum-devices error
 * code. RegisterMachine fills that identifier: it resolves a hardware identifier, ensures a public
 * key exists, posts the device description and stores the returned Identifier.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models.Contracts;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.Liberation.OS;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Api;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Diagnostics.CodeAnalysis;
using MeshnetMap = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetMap;
using MeshnetMachineInfo = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetMachineInfo;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal class MeshnetApiClient : IMeshnetApiClient
{
    /// <summary>
    /// Compared in DisableMeshnetIfNeeded: only a result carrying exactly this error code triggers
    /// the disable event. The locally produced codes 0 ("Data is null") and -1 (no HTTP status)
    /// never do.
    /// </summary>
    private const int MaximumDevicesCountReachedErrorId = 101102;

    /// <summary>
    /// Base path for most machine routes; several methods write the same prefix as a literal
    /// string, so changing this constant does not move those routes.
    /// </summary>
    private const string V1MeshnetMachinesUrl = "v1/meshnet/machines";
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly IOsInfoRetriever _osInfoRetriever;
    /// <summary>
    /// Supplies GeneratedKey, which only GetPeers uses, to encrypt the raw peer map JSON.
    /// </summary>
    private readonly IRandomEncryptionSession _randomEncryptionSession;
    /// <summary>
    /// Holds keys, saved machine identifiers and the mutable LocalIdentifier, which RegisterMachine
    /// writes and IdentifierKeyCheck reads for each call routed through CheckErrorFromApi.
    /// </summary>
    private readonly IPersistentMeshnetKeysProvider _keysProvider;
    private readonly ILogger _log;

    /// <summary>
    /// Read through CurrentValue at registration time, so a changed NAT setting is picked up by the
    /// next RegisterMachine call without rebuilding this client.
    /// </summary>
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    /// <summary>
    /// Receives the MeshnetDisableFromApi event raised by DisableMeshnetIfNeeded.
    /// </summary>
    private readonly IEventFacade _eventFacade;

    public MeshnetApiClient(
        IPersistentMeshnetKeysProvider keysProvider,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IEventFacade eventFacade,
        ILogger<MeshnetApiClient> logger,
        IHttpRequestProcessor httpRequestProcessor,
        IOsInfoRetriever osInfoRetriever,
        IRandomEncryptionSession randomEncryptionSession)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _osInfoRetriever = osInfoRetriever;
        _randomEncryptionSession = randomEncryptionSession;
        _keysProvider = keysProvider;
        _log = logger;
        _sharedFeatureConfig = sharedFeatureConfig;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// The hardware identifier is resolved before the key check because it may call
    /// GetMeshnetMachines and throw; such an exception propagates without PublicKeyCheck's log
    /// entry. This method does not pass through CheckErrorFromApi, so no disable event is published
    /// from it, and IdentifierKeyCheck calls it to recover from a missing identifier.
    /// </summary>
    public async Task<Result<MeshnetMachineInfo>> RegisterMachine(CancellationToken ct = default)
    {
        var hardwareIdentifier = await GetHardwareIdentifier().ConfigureAwait(false);

        return await PublicKeyCheck(async (string publicKey) =>
        {
            // Os is fixed to "windows"; IsTrafficRoutingSupported mirrors the NAT feature flag as
            // it is at the moment of the call.
            var deviceInfo = new MeshnetDeviceInfo
            {
                Os = "windows",
                OsVersion = _osInfoRetriever.GetFriendlyOsName(),
                PublicKey = publicKey,
                HardwareIdentifier = hardwareIdentifier,
                IsTrafficRoutingSupported = _sharedFeatureConfig.CurrentValue.NatEnabled
            };

            // Every request in this class is built with WithErrorResponse; when a call fails,
            // CreateFailureResult checks the ErrorResponse before anything else.
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized(
                    resourceUri: V1MeshnetMachinesUrl,
                    method: HttpMethod.Post)
                .WithErrorResponse()
                .WithObjectBody(deviceInfo);

            var httpResult = await _httpRequestProcessor
                .Execute<MeshnetMachineInfo>(httpRequestCommand, ct)
                .ConfigureAwait(false);

            var result = DecideResult(httpResult);

            // Only a successful registration replaces LocalIdentifier; on failure the previous
            // value stays in place and the failed Result goes back to the caller.
            if (result.Success)
            {
                _keysProvider.LocalIdentifier = result.Value.Identifier;
            }

            return result;
        }, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Sends DELETE to the peer route under the local identifier, unlike DeleteLocalMachine, which
    /// targets a machine path directly.
    /// </summary>
    public async Task<Result> DeleteMachine(string peerIdentifier, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
            {
                var httpRequestCommand = HttpRequestCommandFactory
                    .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", HttpMethod.Delete)
                    .WithErrorResponse();

                var httpResult = await _httpRequestProcessor
                    .Execute(httpRequestCommand, ct)
                    .ConfigureAwait(false);

                return DecideResult(httpResult);
            }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// Sends DELETE straight to machines/{peerIdentifier} without IdentifierKeyCheck. So no
    /// re-registration, retry or disable event happens here, and the caller supplies the identifier
    /// that is deleted.
    /// </summary>
    public async Task<Result> DeleteLocalMachine(string peerIdentifier, CancellationToken ct = default)
    {
        var httpRequestCommand = HttpRequestCommandFactory
            .CreateAuthorized($"{V1MeshnetMachinesUrl}/{peerIdentifier}", HttpMethod.Delete)
            .WithErrorResponse();

        var httpResult = await _httpRequestProcessor
            .Execute(httpRequestCommand, ct)
            .ConfigureAwait(false);

        return DecideResult(httpResult);
    }

    /// <summary>
    /// Posts the invitation body under the local identifier's invitations route. A maximum-devices
    /// error code from this or any CheckErrorFromApi call publishes the disable event.
    /// </summary>
    public async Task<Result> InviteDevice(MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"/{V1MeshnetMachinesUrl}/{userIdentifier}/invitations", HttpMethod.Post)
                .WithErrorResponse()
                .WithObjectBody(inviteDeviceInfo);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// The invite token goes in the path and the accept details go in the body. CancelInvite and
    /// RejectInvite below use the same token-in-path route, with DELETE and a bodyless POST
    /// respectively.
    /// </summary>
    public async Task<Result> AcceptInvite(string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/invitations/{inviteToken}/accept", HttpMethod.Post)
                .WithErrorResponse()
                .WithObjectBody(acceptInviteInfo);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    public async Task<Result> CancelInvite(string inviteToken, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/invitations/{inviteToken}", HttpMethod.Delete)
                .WithErrorResponse();

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    public async Task<Result> RejectInvite(string inviteToken, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/invitations/{inviteToken}/reject", HttpMethod.Post)
                .WithErrorResponse();

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// The route is a literal string rather than one built from V1MeshnetMachinesUrl.
    /// </summary>
    public async Task<Result> SendFileTransferNotification(MeshnetFileTransferInfo transferInfo, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"v1/meshnet/machines/{userIdentifier}/notifications/file-transfer", HttpMethod.Post)
                .WithErrorResponse()
                .WithObjectBody(transferInfo);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// The permission methods and RenamePeerMachine all PATCH the same peer route. They differ only
    /// in the body object that is serialized, here the incoming-connection flag.
    /// </summary>
    public async Task<Result> PermissionIncomingConnection(string peerIdentifier, bool allowIncomingConnection, CancellationToken ct = default)
    {
        return await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var meshnetAllowIncomingConnection = new MeshnetAllowIncomingConnection(allowIncomingConnection);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(meshnetAllowIncomingConnection);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Same PATCH route as PermissionIncomingConnection, carrying the traffic-routing flag.
    /// </summary>
    public async Task<Result> PermissionTrafficRouting(string peerIdentifier, bool allowTrafficRouting, CancellationToken ct = default)
    {
        return await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var meshnetAllowTrafficRouting = new MeshnetAllowTrafficRouting(allowTrafficRouting);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(meshnetAllowTrafficRouting);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Same PATCH route again, carrying the local-network-access flag.
    /// </summary>
    public async Task<Result> PermissionLocalNetworkAccess(string peerIdentifier, bool allowLocalNetworkAccess, CancellationToken ct = default)
    {
        return await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var meshnetAllowLocalNetworkAccess = new MeshnetAllowLocalNetworkAccess(allowLocalNetworkAccess);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(meshnetAllowLocalNetworkAccess);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Same PATCH route again, carrying the send-files flag.
    /// </summary>
    public async Task<Result> PermissionPeerSendFiles(string peerIdentifier, bool allowSendFiles, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var meshnetAllowPeerSendFiles = new MeshnetAllowPeerSendFiles(allowSendFiles);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(meshnetAllowPeerSendFiles);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// Uses WithRawResponseString so the unparsed body is available in RawData alongside the
    /// deserialized MeshnetMap.
    /// </summary>
    public async Task<Result<MeshnetMap>> GetPeers(CancellationToken ct = default)
    {
        return await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"v1/meshnet/machines/{userIdentifier}/map", HttpMethod.Get)
                .WithErrorResponse()
                .WithRawResponseString();

            var httpResult = await _httpRequestProcessor
                .Execute<MeshnetMap>(httpRequestCommand, ct)
                .ConfigureAwait(false);

            var getPeersResult = DecideResult(httpResult);

            if (getPeersResult.Success)
            {
                // On success the raw JSON is XOR-encrypted with the session key and stored on the
                // returned map. A null body becomes an empty string before encryption, so
                // JsonResponse is set whenever the result succeeds.
                getPeersResult.Value.JsonResponse = XorEncrypt(httpResult.RawData ?? string.Empty, _randomEncryptionSession.GeneratedKey);
            }

            return getPeersResult;
        }, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// An empty array from the API counts as success; only a null payload fails, with "Data is
    /// null". These invite lists use their own CheckErrorFromApi overload for the array result
    /// type.
    /// </summary>
    public async Task<Result<MeshnetInvitationMap[]>> GetSentInvites(CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"v1/meshnet/machines/{userIdentifier}/invitations/sent", HttpMethod.Get)
                .WithErrorResponse();

            var httpResult = await _httpRequestProcessor
                .Execute<MeshnetInvitationMap[]>(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    public async Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"v1/meshnet/machines/{userIdentifier}/invitations/received", HttpMethod.Get)
                .WithErrorResponse();

            var httpResult = await _httpRequestProcessor
                .Execute<MeshnetInvitationMap[]>(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// Same peer PATCH route, carrying the auto-accept flag.
    /// </summary>
    public async Task<Result> PermissionAlwaysAcceptFiles(string peerIdentifier, bool autoAccept, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var meshnetAllowAlwaysAccept = new MeshnetAllowAlwaysAccept(autoAccept);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(meshnetAllowAlwaysAccept);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));

    }

    /// <summary>
    /// Renames a peer through the shared peer PATCH route; RenameYourMachine below PATCHes the
    /// local machine's own route with the same body type.
    /// </summary>
    public async Task<Result> RenamePeerMachine(string peerIdentifier, string nickname, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var renameProperty = new MeshnetDeviceRename(nickname);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"{V1MeshnetMachinesUrl}/{userIdentifier}/peers/{peerIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(renameProperty);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    public async Task<Result> RenameYourMachine(string nickname, CancellationToken ct = default)
    {
        return (await CheckErrorFromApi(async (string userIdentifier) =>
        {
            var renameProperty = new MeshnetDeviceRename(nickname);

            var httpRequestCommand = HttpRequestCommandFactory
                .CreateAuthorized($"v1/meshnet/machines/{userIdentifier}", new HttpMethod("PATCH"))
                .WithErrorResponse()
                .WithObjectBody(renameProperty);

            var httpResult = await _httpRequestProcessor
                .Execute(httpRequestCommand, ct)
                .ConfigureAwait(false);

            return DecideResult(httpResult);
        }, ct)
            .ConfigureAwait(false));
    }

    /// <summary>
    /// Needs no local identifier and skips CheckErrorFromApi, which lets GetHardwareIdentifier call
    /// it before the machine has been registered.
    /// </summary>
    public async Task<Result<MeshnetMachineListElement[]>> GetMeshnetMachines(CancellationToken ct = default)
    {
        var httpRequestCommand = HttpRequestCommandFactory
            .CreateAuthorized(V1MeshnetMachinesUrl, HttpMethod.Get)
            .WithErrorResponse();

        var httpResult = await _httpRequestProcessor
            .Execute<MeshnetMachineListElement[]>(httpRequestCommand, ct)
            .ConfigureAwait(false);

        return DecideResult(httpResult);
    }

    /// <summary>
    /// Should be called from MeshnetApiClient only
    /// </summary>
    private async Task<string> GetHardwareIdentifier()
    {
        // Resolution order: a saved identifier that passes IsIdentifierValid is reused as is.
        // Otherwise the server's machine list decides between the V1 and V2 identifier schemes,
        // and the chosen version is saved through SaveMachineUuid.
        _log.LogInformation("Checking if saved identifier is found locally and valid");
        var hardwareIdentifier = await _keysProvider.GetSavedUniqueMachineIdentifier().ConfigureAwait(false);
        if (IsIdentifierValid(hardwareIdentifier))
        {
            _log.LogInformation("Found saved and valid identifier");
            return hardwareIdentifier;
        }

        _log.LogInformation("Saved identifier was not found or was not valid - generating identifier");
        var machineList = await GetMeshnetMachines().ConfigureAwait(false);
        // The V1/V2 choice cannot be made without the machine list, so the failure is logged and
        // raised as a MeshnetException of type ApiError, which reaches RegisterMachine's caller.
        if (!machineList.Success)
        {
            _log.LogError("Failed to get user machines. {ErrorCode}. {ErrorMessage}", machineList.ErrorCode, machineList.Error);
            throw new MeshnetException(MeshnetExceptionType.ApiError, "Failed to get user machines.");
        }

        _log.LogInformation("Generating user machines");
        var oldIdentifier = await _keysProvider.GetUniqueMachineIdentifier(MeshnetMachineUuidVersion.V1).ConfigureAwait(false);
        // Contains on this string array is ordinal and case-sensitive, so an identifier that
        // differs only in letter case counts as absent and leads to V2.
        var hardwareIdentifiers = machineList.Value.ToArray().Select(x => x.HardwareIdentifier).ToArray();
        _log.LogInformation("Received machines : {MachinesCount}", hardwareIdentifiers.Length);

        // If the V1 identifier is already among the server's machines, it is kept and V1 is
        // recorded as the scheme in use.
        if (hardwareIdentifiers.Contains(oldIdentifier))
        {
            _log.LogInformation("Found old matching identifier - using old one");
            await _keysProvider.SaveMachineUuid(MeshnetMachineUuidVersion.V1).ConfigureAwait(false);
            return oldIdentifier;
        }

        _log.LogInformation("Getting identifier with new logic");
        // Reached only when the V1 identifier is absent from the list, which includes an empty
        // list.
        var newIdentifier = await _keysProvider.GetUniqueMachineIdentifier(MeshnetMachineUuidVersion.V2).ConfigureAwait(false);

        _log.LogInformation("Saving new identifier");
        await _keysProvider.SaveMachineUuid(MeshnetMachineUuidVersion.V2).ConfigureAwait(false);

        return newIdentifier;
    }

    /// <summary>
    /// Picks the error source in a fixed order. First the API error body's message and code, then
    /// the exception's message and HResult, then the ErrorType name with the HTTP status as code,
    /// or -1 when there is no status. For example, a 503 with no error body and no exception gives
    /// a Fail whose text is the ErrorType name and whose code is 503.
    /// </summary>
    private Result CreateFailureResult(HttpRequestResult httpResult)
    {
        if (httpResult.ErrorResponse is not null)
        {
            _log.LogError(
                "Failed to call Meshnet API. URL: {URI}, Message: {Message}, Code: {Code}",
                httpResult.Properties.UsedUrl,
                httpResult.ErrorResponse.Message,
                httpResult.ErrorResponse.Code);
            return Result.Fail(httpResult.ErrorResponse.Message, httpResult.ErrorResponse.Code);
        }
        else if (httpResult.Exception is not null)
        {
            _log.LogError(
                httpResult.Exception,
                "Failed to call Meshnet API. URL: {URI}, Error type: {ErrorType}",
                httpResult.Properties.UsedUrl,
                httpResult.ErrorType);
            return Result.Fail(httpResult.Exception.Message, httpResult.Exception.HResult);
        }
        _log.LogError(
            "Failed to call Meshnet API. URL: {URI}, Error type: {ErrorType}",
            httpResult.Properties.UsedUrl,
            httpResult.ErrorType);
        return Result.Fail(httpResult.ErrorType.ToString(), (int?)httpResult.StatusCode ?? -1);

    }

    /// <summary>
    /// Failures reuse CreateFailureResult's message and code and add the request host: IdnHost, or
    /// an empty string when no URL was recorded. A successful call with a null payload also fails,
    /// with code 0, so Value is non-null whenever Success is true.
    /// </summary>
    private Result<T> DecideResult<T>(HttpRequestResult<T> httpResult)
    {
        if (!httpResult.IsSuccess)
        {
            var failureResult = CreateFailureResult(httpResult);

            return Result.Fail<T>(
                failureResult.Error,
                failureResult.ErrorCode,
                httpResult.Properties.UsedUrl != null ? httpResult.Properties.UsedUrl.IdnHost : string.Empty);
        }

        if (httpResult.Data == null)
        {
            return Result.Fail<T>("Data is null", 0);
        }

        return Result.Ok(httpResult.Data);
    }

    /// <summary>
    /// Variant for calls without a response body: success means only that the request succeeded,
    /// and no data is checked.
    /// </summary>
    private Result DecideResult(HttpRequestResult httpResult)
    {
        if (!httpResult.IsSuccess)
        {
            return CreateFailureResult(httpResult);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Uses the stored public key and generates keys only when none is returned. If generation also
    /// yields null, a PublicKeyError MeshnetException aborts the call. Any exception, from key
    /// handling or from the wrapped request, is logged and rethrown unchanged.
    /// </summary>
    private async Task<T> PublicKeyCheck<T>(Func<string, Task<T>> functionToExecute, CancellationToken token = default)
    {
        try
        {
            var publicKey = await _keysProvider.GetPublicMeshKey().ConfigureAwait(false) ?? await _keysProvider.GenerateKeys().ConfigureAwait(false);
            if (publicKey == null)
            {
                throw new MeshnetException(MeshnetExceptionType.PublicKeyError, "Provided public key is null");
            }

            return await functionToExecute(publicKey).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Exception while calling MeshAPI");
            throw;
        }
    }

    /// <summary>
    /// Runs the request with the current LocalIdentifier. When a MeshnetException of type
    /// MachineIdentifierError escapes, the machine is registered and the request runs once more
    /// with the identifier read again. RegisterMachine replaces that identifier only when
    /// registration succeeds. Any other exception is logged and rethrown.
    /// </summary>
    private async Task<T> IdentifierKeyCheck<T>(Func<string, Task<T>> functionToExecute, CancellationToken token = default)
    {
        try
        {
            return await functionToExecute(_keysProvider.LocalIdentifier).ConfigureAwait(false);
        }
        catch (MeshnetException meshnetException)
        {
            if (meshnetException.ExceptionType == MeshnetExceptionType.MachineIdentifierError)
            {
                await RegisterMachine(token).ConfigureAwait(false);
                return await functionToExecute(_keysProvider.LocalIdentifier).ConfigureAwait(false);
            }
            _log.LogError(meshnetException, "MeshnetException while calling MeshAPI");
            throw;
        }
        catch (Exception exception)
        {
            _log.LogError(exception, "Exception while calling MeshAPI");
            throw;
        }
    }

    /// <summary>
    /// Shared wrapper for calls made under the local identifier. After the request and any
    /// re-registration retry complete, the result's error code is checked for the maximum-devices
    /// value. Exceptions skip that check, because they leave IdentifierKeyCheck before it runs.
    /// </summary>
    private async Task<Result> CheckErrorFromApi(Func<string, Task<Result>> functionToExecute, CancellationToken token = default)
    {
        var result = await IdentifierKeyCheck(functionToExecute, token).ConfigureAwait(false);

        DisableMeshnetIfNeeded(result.ErrorCode);

        return result;
    }

    /// <summary>
    /// Same steps as the non-generic overload, typed for the peer map result so the map stays
    /// available to GetPeers' caller.
    /// </summary>
    private async Task<Result<MeshnetMap>> CheckErrorFromApi(Func<string, Task<Result<MeshnetMap>>> functionToExecute, CancellationToken token = default)
    {
        var result = await IdentifierKeyCheck(functionToExecute, token).ConfigureAwait(false);

        DisableMeshnetIfNeeded(result.ErrorCode);

        return result;
    }

    /// <summary>
    /// Same steps again, typed for the invitation arrays returned by GetSentInvites and
    /// GetReceivedInvites.
    /// </summary>
    private async Task<Result<MeshnetInvitationMap[]>> CheckErrorFromApi(Func<string, Task<Result<MeshnetInvitationMap[]>>> functionToExecute, CancellationToken token = default)
    {
        var result = await IdentifierKeyCheck(functionToExecute, token).ConfigureAwait(false);

        DisableMeshnetIfNeeded(result.ErrorCode);

        return result;
    }

    private void DisableMeshnetIfNeeded(int errorCode)
    {
        if (errorCode == MaximumDevicesCountReachedErrorId)
        {
            // The publish is not awaited; its task is handed to SafeIgnore with the logger, so the
            // API result returns to the caller without waiting for subscribers.
            _eventFacade.Publish(new MeshnetDisableFromApi()).SafeIgnore(_log);
        }
    }

    /// <summary>
    /// Encrypts the whole JSON string with the given key through XorEncryptor and wraps the output
    /// in an XorString.
    /// </summary>
    private static XorString XorEncrypt(string jsonResponse, string stringXorEncryptorKey)
        => XorString.BuildNew(BrareVan.Liberation.OS.Crypto.XorEncryptor.EncryptString(jsonResponse, stringXorEncryptorKey));

    private static bool IsIdentifierValid([NotNullWhen(true)] string? identifier)
    {
        // Accepts only non-blank strings made entirely of characters with codes 0 to 127. For
        // example, "a1b2-c3" passes, while null, "   " or any string containing "é" (code 233)
        // fails. NotNullWhen tells the compiler the value is non-null after a true result.
        return !string.IsNullOrWhiteSpace(identifier) && !identifier.Any(c => c > 127);
    }
}
