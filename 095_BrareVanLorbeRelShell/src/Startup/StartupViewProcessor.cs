/*
 * Runs a configured startup flow. The flow name selects an array of handler steps; each step runs
 * in order inside one service scope and then follows its OnSuccess or OnError chain, depending on
 * the handler's boolean result. Starting any flow cancels the token of the flow started before it,
 * through the shared _currentProcess source. A handler that throws counts as a failure.
 * Cancellation and errors such as duplicate handler ids end the whole flow and are logged rather
 * than rethrown; the unknown-flow ArgumentException is raised outside that handling.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Shell.Startup.Config;

namespace BrareVan.LorbeRel.Shell.Startup;

internal sealed partial class StartupViewProcessor : IStartupViewProcessor, IDisposable
{
    private CancellationTokenSource? _currentProcess;
    private readonly IAppServiceProvider _serviceProvider;
    private readonly IOptions<StartupFlowOptions> _options;
    private readonly ILogger<StartupViewProcessor> _logger;

    public StartupViewProcessor(
        IAppServiceProvider serviceProvider,
        IOptions<StartupFlowOptions> options,
        ILogger<StartupViewProcessor> logger)
    {
        _serviceProvider = serviceProvider;
        _options = options;
        _logger = logger;
    }

    public Task Execute(StartupFlow flow)
    {
        // The unknown-flow ArgumentException is thrown inside the async method, so callers see it
        // as a faulted task, not synchronously.
        return ExecuteInternal(flow);
    }

    private async Task ExecuteInternal(StartupFlow flow)
    {
        LoggingTraceIdContext.TrySet();

        // When the name is missing, TryGetValue leaves the array null and the exception is thrown.
        if (!_options.Value.Flows.TryGetValue(flow.Name, out var handlerConfigurations) &&
            handlerConfigurations is not { Length: > 0 })
        {
            throw new ArgumentException($"Invalid startup flow '{flow.Name}'");
        }

        try
        {
            LogFlowStarted(flow.Name);

            await ExecuteFlow(handlerConfigurations!).ConfigureAwait(false);

            LogFlowFinished(flow.Name);
        }
        catch (OperationCanceledException)
        {
            LogFlowCancelled(flow.Name);
        }
        catch (Exception exception)
        {
            LogFlowError(exception, flow.Name);
        }
    }

    private async Task ExecuteFlow(
        HandlerConfiguration[] handlerConfigurations)
    {
        // The scope lives until every step and chain has finished, so handlers resolved from it
        // are shared and disposed together.
        using var scope = _serviceProvider.CreateScope();
        // Created after the scope, so an earlier flow is cancelled just before this one begins its
        // first step.
        var ct = await CancelCurrentAndStartNewProcess().ConfigureAwait(false);

        foreach (var handlerConfiguration in handlerConfigurations)
        {
            await ExecuteHandler(scope, handlerConfiguration, ct).ConfigureAwait(false);
        }
    }

    private async Task ExecuteHandler(
        ICombinedServiceScope scope,
        HandlerConfiguration? handlerConfiguration,
        CancellationToken ct)
    {
        // A null step ends a chain, for example an OnSuccess that is not configured.
        if (handlerConfiguration is null)
        {
            return;
        }

        ct.ThrowIfCancellationRequested();

        var handlers = scope.GetKeyedServices<IStartupViewHandler>(
            handlerConfiguration.Id).ToArray();

        // Exactly one handler must match the id. A duplicate throws and ends the flow, while no
        // match logs a warning and stops only this chain without taking either branch.
        switch (handlers.Length)
        {
            case > 1:
                throw new InvalidOperationException(
                    $"Found more than one handler with id '{handlerConfiguration.Id}'");

            case 0:
                LogFoundNoHandlers(handlerConfiguration.Id);
                return;
        }

        var handler = handlers[0];
        var success = await ExecuteHandlerInstance(handler, ct).ConfigureAwait(false);

        // Example: a handler that returns false, or throws a non-cancellation exception, continues
        // with OnError.
        var next = success
            ? handlerConfiguration.OnSuccess
            : handlerConfiguration.OnError;

        await ExecuteHandler(scope, next, ct).ConfigureAwait(false);
    }

    private async Task<bool> ExecuteHandlerInstance(
        IStartupViewHandler handler,
        CancellationToken ct)
    {
        try
        {
            ct.ThrowIfCancellationRequested();
            LogExecutingHandler(handler.GetType().Name);
            return await handler.Execute(ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Rethrown so cancellation stops the whole flow instead of taking the OnError branch.
            LogCancelledDuringHandlerExecution(handler.GetType().Name);
            throw;
        }
        catch (Exception exception)
        {
            LogErrorDuringHandlerExecution(exception, handler.GetType().Name);
            return false;
        }
    }

    private async Task<CancellationToken> CancelCurrentAndStartNewProcess()
    {
        var newCts = new CancellationTokenSource();
        // Atomic swap, so two flows starting at once each cancel a distinct predecessor. For
        // example, flow A holds source 1; flow B swaps in source 2, gets source 1 back and cancels
        // it.
        var previousCts = Interlocked.Exchange(ref _currentProcess, newCts);

        if (previousCts is null)
        {
            return newCts.Token;
        }

        await previousCts.CancelAsync().ConfigureAwait(false);
        previousCts.Dispose();

        return newCts.Token;
    }

    public void Dispose()
    {
        // Cancels the token of the flow started last. That source otherwise stays in place after
        // the flow finishes, until the next start replaces it.
        _currentProcess?.Cancel();
        _currentProcess?.Dispose();
        _currentProcess = null;
    }

    /// <summary>
    /// The LoggerMessage attribute turns these partial methods into log calls whose placeholders
    /// take the parameter of the same name.
    /// </summary>
    [LoggerMessage(Message = "Starting '{name} flow", Level = LogLevel.Information)]
    private partial void LogFlowStarted(string name);

    [LoggerMessage(Message = "Cancelled the processing of '{name}' flow", Level = LogLevel.Warning)]
    private partial void LogFlowCancelled(string name);

    [LoggerMessage(Message = "Error while executing startup view flow '{name}'",
        Level = LogLevel.Error)]
    private partial void LogFlowError(Exception e, string name);

    [LoggerMessage(Message = "Found no handlers for '{name}', ignoring", Level = LogLevel.Warning)]
    private partial void LogFoundNoHandlers(string name);

    [LoggerMessage(Message = "Executing {handler}", Level = LogLevel.Debug)]
    private partial void LogExecutingHandler(string handler);

    [LoggerMessage(Message = "Cancelled during handler '{name}' execution", Level = LogLevel.Warning)]
    private partial void LogCancelledDuringHandlerExecution(string name);

    [LoggerMessage(Message = "Error during handler '{name}' execution", Level = LogLevel.Error)]
    private partial void LogErrorDuringHandlerExecution(Exception e, string name);

    [LoggerMessage(Message = "Finished '{name}' flow", Level = LogLevel.Information)]
    private partial void LogFlowFinished(string name);
}
