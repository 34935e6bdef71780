/*
 * Runs one deep link through every registered handler inside a single service scope. First it may
 * bring the shell forward. Then it runs the validators once and executes the registrations that
 * pass and can handle the link. Registrations run one after another, while the handlers inside one
 * registration run concurrently. Any exception is caught and logged, so callers never see it fail.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace BrareVan.LorbeRel.Shell.DeepLinks;

internal partial class DeepLinkProcessor
{
    private readonly IAppServiceProvider _serviceProvider;
    private readonly IShellEventFacade _shellEventFacade;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<DeepLinkProcessor> _logger;

    public DeepLinkProcessor(
        IAppServiceProvider serviceProvider,
        IShellEventFacade shellEventFacade,
        IDispatcher dispatcher,
        ILogger<DeepLinkProcessor> logger)
    {
        _serviceProvider = serviceProvider;
        _shellEventFacade = shellEventFacade;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public async Task Process(DeepLink deepLink, CancellationToken ct)
    {
        try
        {
            await ProcessInternal(deepLink, ct).ConfigureAwait(false);
        }
        catch (System.Exception ex)
        {
            // Handler and validator failures end here. The log gets a DeepLinkException with the
            // action and the original error, and the exception is not rethrown.
            _logger.LogErrorReport(new DeepLinkException(deepLink.Action, ex).StampStackTrace(), $"Error while handling deeplink {deepLink.Action}");
        }
    }

    private async Task ProcessInternal(DeepLink deepLink, CancellationToken ct)
    {
        // The scope stays alive until every handler has finished, because the handlers and
        // validators are resolved from it.
        using var scope = _serviceProvider.CreateScope();

        var registrations = scope.GetServices<DeepLinkHandlerRegistration>().ToArray();

        if (registrations.Length == 0)
        {
            LogNoHandlersForAction(deepLink.Action);
            return;
        }

        // This runs before validation. It looks at all registrations, not only those able to
        // handle this link.
        await FocusMainWindow(registrations).ConfigureAwait(false);

        await ProcessRegistrations(deepLink, scope, registrations, ct).ConfigureAwait(false);
    }

    private async Task ProcessRegistrations(
        DeepLink deepLink,
        ICombinedServiceScope scope,
        DeepLinkHandlerRegistration[] registrations,
        CancellationToken ct)
    {
        // Validators run once per link, not once per registration.
        var validationResult = await Validate(deepLink, scope).ConfigureAwait(false);

        foreach (var registration in registrations)
        {
            // A failed validation skips a registration unless IgnoreValidation is set. Example:
            // validation failed, registration A ignores validation, B does not, both can handle
            // the link; only A executes.
            if ((validationResult == ValidationResult.Success || registration.IgnoreValidation)
                && registration.CanHandle(deepLink))
            {
                await Execute(deepLink, scope, registration, ct).ConfigureAwait(false);
            }
        }
    }

    private async Task Execute(
        DeepLink deepLink,
        ICombinedServiceScope scope,
        DeepLinkHandlerRegistration registration,
        CancellationToken ct)
    {
        // All handlers resolved for the registration type start together. A handler that throws
        // skips its after-log, and WhenAll passes the exception up to Process.
        await Task.WhenAll(scope.GetServices<IDeepLinkHandler>(registration.Type).Select(async handler =>
        {
            var handlerName = handler.GetType().Name;

            LogBeforeHandler(handlerName);
            if (registration.ProcessOnUiThread)
            {
                // ProcessOnUiThread moves the call onto the dispatcher instead of the current pool
                // thread.
                await _dispatcher.InvokeAsync(() => handler.Process(deepLink, ct)).ConfigureAwait(false);
            }
            else
            {
                await handler.Process(deepLink, ct).ConfigureAwait(false);
            }
            LogAfterHandler(handlerName);
        })).ConfigureAwait(false);
    }

    private static async Task<ValidationResult> Validate(DeepLink deepLink, ICombinedServiceScope scope)
    {
        // Validators run in sequence. The first Failed result returns at once and later validators
        // are not called. With no validators, the result is Success.
        var validators = scope.GetServices<IDeepLinkValidator>();

        foreach (var validator in validators)
        {
            var validationResult = await validator.Validate(deepLink).ConfigureAwait(false);

            if (validationResult == ValidationResult.Failed)
            {
                return validationResult;
            }
        }

        return ValidationResult.Success;
    }

    private Task FocusMainWindow(DeepLinkHandlerRegistration[] registrations)
    {
        if (!registrations.Any(r => r.FocusMainWindow))
        {
            return Task.CompletedTask;
        }

        return _shellEventFacade.ShowShell();
    }

    [LoggerMessage(LogLevel.Warning, "No handlers for '{action}' deep link")]
    private partial void LogNoHandlersForAction(string action);

    [LoggerMessage(LogLevel.Debug, "Executing {handler}")]
    private partial void LogBeforeHandler(string handler);

    [LoggerMessage(LogLevel.Debug, "Finished executing {handler}")]
    private partial void LogAfterHandler(string handler);
}
