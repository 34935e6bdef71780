/*
 * Turns login-flow messages from the mediator into analytics events. Initialize first creates one
 * AuthenticationAttempt and subscribes it to messages that set its action and origin and raise its
 * attempt count. It then subscribes handlers that ask that attempt to build fields for each
 * message and pass them to the publisher as an attempt, issue, fail, abandon or login event. Every
 * handler shares that one attempt, so Initialize has to run before any message is handled. On
 * UserLoggedIn the attempt stops receiving its updates before the login event is built; on
 * LoginStopped a new funnel starts after the stop event.
 */
using Autofac;
using LorbeRel.Infrastructure.Moose;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using LorbeRel.FendaTo.Domain.Enums.Visibility;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Actions;
using BrareVan.LorbeRel.Security.ViewModel.LoginWindow.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.Views.LoginWindow.Messages;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Enums;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.UI.Mvvm;

namespace BrareVan.LorbeRel.Security.Authentication.Analytics;

public class AuthAnalyticsHandler : IInitializable
{
    private readonly IMooseAnalyticsPublisher _mooseAnalyticsPublisher;
    private readonly IMediator _mediator;
    private readonly ILogger<AuthAnalyticsHandler> _logger;

    /// <summary>
    /// Only assigned in StartAuthenticationAttempt and never cleared, so the ! dereferences in the
    /// handlers see a value whenever they were subscribed by Initialize, even after
    /// FinishAuthenticationAttempt has run.
    /// </summary>
    private AuthenticationAttempt? _authenticationAttempt;
    
    public AuthAnalyticsHandler(
        IMooseAnalyticsPublisher analyticsPublisher,
        IMediator mediator,
        ILogger<AuthAnalyticsHandler> logger)
    {
        _mooseAnalyticsPublisher = analyticsPublisher;
        _mediator = mediator;
        _logger = logger;
    }

    public void Initialize()
    {
        // Runs before any handler is subscribed, so the attempt exists and its own subscriptions
        // are registered before a handler can dereference it.
        StartAuthenticationAttempt();

        // The handlers are overloaded method groups; the compiler binds the overload whose
        // parameter matches the Subscribe type argument, e.g. Subscribe<LoginError> binds
        // CreateOnFailLoginMoose(LoginError), and both fail messages publish through VPNLoginFail.
        _ = _mediator.Subscribe<UserRegisterError>(CreateOnFailLoginMoose);
        _ = _mediator.Subscribe<LoginError>(CreateOnFailLoginMoose);

        _ = _mediator.Subscribe<LoginAttempted>(CreateOnLoginAttemptedMoose);
        // These seven issue messages all end in VpnLoginIssue, either inline or through the
        // generic helper.
        _ = _mediator.Subscribe<ExchangeTokenNullOrEmpty>(CreateOnFailIssueMoose);
        _ = _mediator.Subscribe<ExchangeTokenResolutionFailure>(CreateOnFailIssueMoose);
        _ = _mediator.Subscribe<ExchangeTokenSetError>(CreateOnFailIssueMoose);
        _ = _mediator.Subscribe<DeepLinkUrlExpiredIssue>(CreateOnFailIssueMoose);
        _ = _mediator.Subscribe<LoginFlowInitialUrlIssue>(CreateOnFailIssueMoose);
        _ = _mediator.Subscribe<FailedToGetCurrentUserData>(CreateOnFailIssueMoose);
        _ = _mediator.Subscribe<LoginFlowBrowserIssue>(CreateOnFailIssueMoose);

        // LoginFlowBrowserOpened and LoginInitialized are also subscribed to the attempt's
        // IncreaseAttemptCount, so each of these messages reaches two subscribers.
        _ = _mediator.Subscribe<LoginFlowBrowserOpened>(CreateOnLoginFlowBrowserOpenedMoose);
        _ = _mediator.Subscribe<LoginInitialized>(CreateOnLoginAttemptStartedMoose);
        // The attempt's subscriptions are removed before the login fields are built, so later
        // action, origin or count messages no longer change the attempt that the remaining
        // handlers still use.
        _ = _mediator.Subscribe<UserLoggedIn>(async notification =>
        { 
            FinishAuthenticationAttempt();
            await CreateOnLoginMoose(notification); 
        });
        _ = _mediator.Subscribe<LoginStopped>(async notification =>
        {
            await CreateLoginStoppedMoose(notification);
            // This line runs only after CreateLoginStoppedMoose completes, so the new funnel
            // begins after the stop fields are built.
            _authenticationAttempt!.StartNewMooseFunnel();
        });
    }

    /// <summary>
    /// Marks the authentication method as started on the attempt first, so the fields are built
    /// after that state change.
    /// </summary>
    private async Task CreateOnLoginAttemptStartedMoose(LoginInitialized notification)
    {
        _authenticationAttempt!.AuthenticationMethodStarted();
        var fields = await _authenticationAttempt.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginAttempt(fields);
    }

    private async Task CreateOnLoginFlowBrowserOpenedMoose(LoginFlowBrowserOpened notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginAttempt(fields);
    }

    private async Task CreateOnLoginAttemptedMoose(LoginAttempted notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginAttempt(fields);
    }

    private async Task CreateOnFailLoginMoose(LoginError notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VPNLoginFail(fields);
    }

    private async Task CreateOnFailLoginMoose(UserRegisterError notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VPNLoginFail(fields);
    }

    private async Task CreateOnFailIssueMoose(ExchangeTokenNullOrEmpty notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginIssue(fields);
    }

    private async Task CreateOnFailIssueMoose(ExchangeTokenResolutionFailure notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginIssue(fields);
    }

    private async Task CreateOnFailIssueMoose(ExchangeTokenSetError notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginIssue(fields);
    }

    private async Task CreateOnFailIssueMoose(DeepLinkUrlExpiredIssue notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginIssue(fields);
    }

    /// <summary>
    /// These three overloads forward to the generic helper, which runs the same
    /// build-then-VpnLoginIssue sequence as the inline overloads above.
    /// </summary>
    private Task CreateOnFailIssueMoose(LoginFlowInitialUrlIssue notification)
        => CreateLoginMooseIssueField(notification);

    private Task CreateOnFailIssueMoose(FailedToGetCurrentUserData notification)
        => CreateLoginMooseIssueField(notification);

    private Task CreateOnFailIssueMoose(LoginFlowBrowserIssue notification)
        => CreateLoginMooseIssueField(notification);

    /// <summary>
    /// Accepts any TimestampedAuthEvent, builds fields from the shared attempt and publishes them
    /// as an issue.
    /// </summary>
    private async Task CreateLoginMooseIssueField<T>(T notification)
        where T : TimestampedAuthEvent
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLoginIssue(fields);
    }

    private async Task CreateOnLoginMoose(UserLoggedIn notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);
        _mooseAnalyticsPublisher.VpnLogin(fields);
    }

    private async Task CreateLoginStoppedMoose(LoginStopped notification)
    {
        var fields = await _authenticationAttempt!.CreateLoginMooseFields(notification).ConfigureAwait(false);

        // Reason UserCancelled is reported through VpnLoginAbandon; any other reason value goes to
        // VpnLoginFail.
        if (notification.Reason is LoginStopReason.UserCancelled)
        {
            _mooseAnalyticsPublisher.VpnLoginAbandon(fields);
        }
        else
        {
            _mooseAnalyticsPublisher.VpnLoginFail(fields);
        }
    }

    /// <summary>
    /// Wires a new attempt to LoginAction for its action, to ContextLoginAction for its origin, and
    /// to LoginFlowBrowserOpened, LoginInitialized and VpnLoginMessage visibility changes for its
    /// attempt count; the field is assigned only after these subscriptions.
    /// </summary>
    private void StartAuthenticationAttempt()
    {
        var attempt = new AuthenticationAttempt(_logger);
        // Each subscription passes a method group on this attempt instance;
        // FinishAuthenticationAttempt relies on new delegates to the same method and target
        // comparing equal to these.
        _ = _mediator.Subscribe<LoginAction>(attempt.SetAction);
        _ = _mediator.Subscribe<ContextLoginAction>(attempt.SetLoginOrigin);
        _ = _mediator.Subscribe<LoginFlowBrowserOpened>(attempt.IncreaseAttemptCount);
        _ = _mediator.Subscribe<LoginInitialized>(attempt.IncreaseAttemptCount);
        _ = _mediator.Subscribe<VisibilityChanged<VpnLoginMessage>>(attempt.IncreaseAttemptCount);

        _authenticationAttempt = attempt;
    }

    /// <summary>
    /// Only detaches the attempt from its input messages; it keeps _authenticationAttempt as it is,
    /// and StartAuthenticationAttempt is called only from Initialize.
    /// </summary>
    private void FinishAuthenticationAttempt()
    {
        _mediator.Unsubscribe<LoginAction>(_authenticationAttempt!.SetAction);
        _mediator.Unsubscribe<ContextLoginAction>(_authenticationAttempt!.SetLoginOrigin);
        _mediator.Unsubscribe<LoginFlowBrowserOpened>(_authenticationAttempt!.IncreaseAttemptCount);
        _mediator.Unsubscribe<LoginInitialized>(_authenticationAttempt!.IncreaseAttemptCount);
        _mediator.Unsubscribe<VisibilityChanged<VpnLoginMessage>>(_authenticationAttempt!.IncreaseAttemptCount);
    }
}
