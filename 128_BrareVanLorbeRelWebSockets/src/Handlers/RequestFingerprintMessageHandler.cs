/*
 * Replies to a fingerprint request with the fingerprint read from the analytics settings provider,
 * sent as a serialized message on the requesting socket. It is registered as transient, so each
 * message gets a fresh instance inside the event handler's scope.
 */
using LorbeRel.Service.Contracts.Models.Settings.Analytics;
using System.Threading.Tasks;
using Fleck;
using BrareVan.LorbeRel.WebSockets.Handlers.Interfaces;
using BrareVan.LorbeRel.WebSockets.Messages;
using BrareVan.LorbeRel.WebSockets.Server;

namespace BrareVan.LorbeRel.WebSockets.Handlers;

internal class RequestFingerprintMessageHandler: IWebSocketMessageHandler<RequestFingerprintMessage>
{
    private readonly IWebSocketClient _client;
    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;

    public RequestFingerprintMessageHandler(
        IWebSocketClient client,
        IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider)
    {
        _client = client;
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
    }

    public Task Handle(IWebSocketConnection socket, RequestFingerprintMessage message)
    {
        // The send Task is returned directly instead of being awaited, and ReqId is copied back so
        // the reply can be correlated with its request.
        return _client.SendSerializedMessage(
            socket,
            new FingerprintMessage(_analyticsServiceSettingsProvider.Fingerprint, message.ReqId));
    }
}
