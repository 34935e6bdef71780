/*
 * Turns authentication failure events from login, registration, deep-link login and the login
 * screen into AuthenticationError records tagged with their kind. Only login and registration
 * failures keep an API result. Each Handle method queues its record and then publishes an empty
 * AuthenticationErrorOccurred. Listeners therefore pull the details through DequeueOldestError,
 * one per call, in arrival order. Clear discards anything still queued.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Models.Errors;

namespace BrareVan.LorbeRel.Security.Authentication.ErrorsRepository;

public class AuthenticationErrorsRepository :
    IAuthenticationErrorsRepository,
    IUiEventHandler<DeepLinkLoginErrorOccurred>,
    IUiEventHandler<LoginError>,
    IUiEventHandler<UserRegisterError>,
    IUiEventHandler<LoginScreenError>
{
    /// <summary>
    /// This field is not readonly because Clear swaps in a fresh queue instead of draining this
    /// one.
    /// </summary>
    private ConcurrentQueue<AuthenticationError> _errorsQueue;
    private readonly ILogger<AuthenticationErrorsRepository> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public AuthenticationErrorsRepository(ILogger<AuthenticationErrorsRepository> logger, IEventFacade eventFacade,
        IDeveloperAnalytics developerAnalytics)
    {
        _errorsQueue = new ConcurrentQueue<AuthenticationError>();
        _logger = logger;
        _eventFacade = eventFacade;
        _developerAnalytics = developerAnalytics;
    }

    public async Task Handle(LoginError notification, CancellationToken cancellationToken)
    {
        var e = new AuthenticationError { ErrorType = AuthenticationErrorType.LoginError, ApiResult = notification.ResultType };
        await FireNewAuthenticationErrorEvent(e);
    }

    public async Task Handle(UserRegisterError notification, CancellationToken cancellationToken)
    {
        var e = new AuthenticationError { ErrorType = AuthenticationErrorType.RegisterError, ApiResult = notification.ResultType };
        await FireNewAuthenticationErrorEvent(e);
    }

    public async Task Handle(DeepLinkLoginErrorOccurred deepLinkError, CancellationToken cancellationToken)
    {
        // Deep-link and login-screen failures carry no API result, so ApiResult keeps the default
        // value of ApiResultType.
        var e = new AuthenticationError { ErrorType = AuthenticationErrorType.DeepLinkLoginError };
        await FireNewAuthenticationErrorEvent(e);
    }

    public async Task Handle(LoginScreenError notification, CancellationToken cancellationToken)
    {
        var e = new AuthenticationError { ErrorType = AuthenticationErrorType.LoginScreenError };
        await FireNewAuthenticationErrorEvent(e);
    }

    /// <summary>
    /// Returns the oldest queued error (FIFO), or null when the queue is empty.
    /// </summary>
    public AuthenticationError? DequeueOldestError()
    {
        try
        {
            // On an empty queue TryDequeue returns false and leaves error null, which the caller
            // treats as nothing to show.
            _errorsQueue.TryDequeue(out var error);

            return error;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Try dequeue last authentication error failed.");
        }

        return null;
    }

    public void Clear()
    {
        _errorsQueue = new ConcurrentQueue<AuthenticationError>();
    }

    private async Task FireNewAuthenticationErrorEvent(AuthenticationError authenticationError)
    {
        // Enqueue comes before the publish, so a listener reacting to the event already finds this
        // error in the queue. The publish uses CancellationToken.None, so it is not tied to the
        // incoming handler's token.
        _errorsQueue.Enqueue(authenticationError);
        await _eventFacade.PublishAsync(new AuthenticationErrorOccurred(), CancellationToken.None);
    }
}
