/*
 * Hands an access token to each injected IRequireToken consumer, from two sources: the MediatR
 * SetTokenMessage notification and a TokenUpdated event subscribed on the event target in the
 * constructor. Both paths end in SetRequiredTokens. The MediatR path throws on a null or empty
 * token. The event path skips empty tokens and only sends an analytics event with the failure
 * code.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.FendaTo.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Messages;
using TokenUpdated = ThreatProtectionService.Core.Token.TokenUpdated;

namespace ThreatProtectionService.Domain.Handlers;

public class SetTokenHandler : INotificationHandler<SetTokenMessage>
{
    private readonly IEnumerable<IRequireToken> _tokenRequests;
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// These codes are the third argument to the analytics event and are the only value that tells
    /// a successful renewal from a failed one.
    /// </summary>
    private const int TokenRenewSuccess = 0;
    private const int TokenRenewFailure = 1;

    public SetTokenHandler(
        IEnumerable<IRequireToken> tokenRequests,
        IEventTarget eventTarget,
        IDeveloperAnalytics developerAnalytics)
    {
        _tokenRequests = tokenRequests;
        _developerAnalytics = developerAnalytics;
        // The subscription is made at construction, so token events reach this handler from the
        // moment it is built.
        eventTarget.Subscribe<TokenUpdated>(Handle);
    }

    public Task Handle(SetTokenMessage request, CancellationToken cancellationToken)
    {
        var token = request.Token ?? throw new ArgumentNullException("Token received is null");
        if (string.IsNullOrEmpty(token))
        {
            throw new ArgumentException("Token received is empty.");
        }

        SetRequiredTokens(token);

        return Task.CompletedTask;
    }

    private Task Handle(TokenUpdated notification, CancellationToken ct)
    {
        if (!string.IsNullOrEmpty(notification.AccessToken))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "Received valid token from the app",
                LogLevel.Information,
                TokenRenewSuccess);

            SetRequiredTokens(notification.AccessToken);
            return Task.CompletedTask;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "Received valid token from the app",
            LogLevel.Information,
            TokenRenewFailure);
        return Task.CompletedTask;
    }

    private void SetRequiredTokens(string token)
    {
        // Each consumer gets the same token in enumeration order; nothing catches here, so an
        // exception from one consumer stops delivery to the ones after it.
        foreach (var tokenRequest in _tokenRequests)
        {
            tokenRequest.SetToken(token);
        }
    }
}
