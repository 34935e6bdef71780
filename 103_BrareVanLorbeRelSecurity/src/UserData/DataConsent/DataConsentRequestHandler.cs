/*
 * Connects the pub/sub pipes to the consent service. The constructor registers a SetDataConsent
 * command handler and a GetDataConsent query, and Dispose removes both. Commands are forwarded to
 * Store, while queries answer from the service's cached Consent without reading storage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;

namespace BrareVan.LorbeRel.Security.UserData.DataConsent;

public class DataConsentRequestHandler : IDisposable
{
    private readonly ICommandTarget _commands;
    private readonly IQuery _query;
    private readonly IDataConsentService _dataConsentService;
    private readonly ILogger<DataConsentRequestHandler> _logger;

    public DataConsentRequestHandler(
        IDataConsentService dataConsentService,
        ICommandTarget commands,
        IQuery query,
        ILogger<DataConsentRequestHandler> logger)
    {
        _dataConsentService = dataConsentService;
        _logger = logger;
        _commands = commands;
        _query = query;

        // Registration happens in the constructor, so the handler has to be built before messages
        // can be routed to it; the module's AutoActivate does this.
        _commands.Add<SetDataConsent>(HandleSetDataConsentRequest);
        _query.TryRegister<GetDataConsent, DataConsentResponse>(GetConsentQuery);
    }

    private Task HandleSetDataConsentRequest(SetDataConsent message, CancellationToken ct)
    {
        _logger.LogInformation("Received request to set data consent to {Consent}", message.Agreement.Consent);
        // Returns Store's task directly. Store logs and catches its own exceptions, so a registry
        // error does not fault this task.
        return _dataConsentService.Store(message.Agreement);
    }

    private Task<DataConsentResponse> GetConsentQuery(GetDataConsent request)
    {
        _logger.LogInformation("Received query to get data consent");
        return Task.FromResult(new DataConsentResponse { Consent = _dataConsentService.Consent});
    }

    public void Dispose()
    {
        _commands.Remove<SetDataConsent>();
        _query.Unregister<GetDataConsent, DataConsentResponse>();
    }
}
