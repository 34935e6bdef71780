/*
 * Drives a navigation: builds a NavigationState from the URI, arguments and options, then hands it
 * to the pipeline executor once per segment until the state reports it is finished. Any failure is
 * rethrown as NavigationException tagged with the segment being processed, and the start, each
 * segment and the final outcome are logged through source-generated log methods.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation;

internal partial class Navigator : INavigator
{
    private readonly INavigationPipelineExecutor _navigationPipelineExecutor;
    private readonly ILogger _logger;

    public Navigator(INavigationPipelineExecutor navigationPipelineExecutor,
        ILogger<Navigator> logger)
    {
        _navigationPipelineExecutor = navigationPipelineExecutor;
        _logger = logger;
    }

    public async Task Navigate(NavigationUri uri, object? args, NavigationOptions options, CancellationToken ct)
    {
        LoggingTraceIdContext.TrySet();
        LogNavigatingToUri(uri);

        var state = new NavigationState(uri, args, options);
        while (!state.IsFinished())
        {
            // Captured before processing because the executor advances the state on success, so
            // the log after it still names the segment just finished.
            var currentSegment = state.Current;
            LogProcessingNavigationSegment(currentSegment);
            try
            {
                await _navigationPipelineExecutor.Process(state, ct);
                LogProcessingNavigationSegmentFinished(currentSegment);
            }
            catch (OperationCanceledException)
            {
                throw new NavigationException($"Navigation cancelled at '{state.Current.Name}'", state.Uri, state.Current.Name);
            }
            catch (Exception ex) when (ex is not NavigationException)
            {
                LogNavigationFinishedWithAnError(ex);
                throw new NavigationException("Navigation failed", uri, currentSegment.Name, exception: ex);
            }
        }

        // Logged only when every segment completed.
        LogNavigationFinished();
    }

    [LoggerMessage(
        Level = LogLevel.Information,
        Message = "Navigating to '{uri}'")]
    private partial void LogNavigatingToUri(NavigationUri uri);

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Processing navigation segment '{name}'")]
    private partial void LogProcessingNavigationSegment(NavigationRequestSegment name);

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Finished processing navigation segment '{segment}'")]
    private partial void LogProcessingNavigationSegmentFinished(NavigationRequestSegment segment);

    [LoggerMessage(
        Level = LogLevel.Information,
        Message = "Navigation finished")]
    private partial void LogNavigationFinished();

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Navigation finished with an error")]
    private partial void LogNavigationFinishedWithAnError(Exception exception);
}
