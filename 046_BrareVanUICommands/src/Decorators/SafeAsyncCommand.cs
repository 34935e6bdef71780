/*
 * Awaits the wrapped command and swallows any exception, logging cancellation at Information and
 * other failures at Error, so the returned task completes without fault.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;

namespace BrareVan.UI.Commands.Decorators;

internal sealed partial class SafeAsyncCommand<T> : BaseAsyncCommand<T>
{
    private readonly ILogger _logger;

    public SafeAsyncCommand(ILogger logger, IAsyncRelayCommand<T> decoratedCommand)
        : base(decoratedCommand)
    {
        _logger = logger;
    }

    public override async Task ExecuteAsync(T? parameter)
    {
        try
        {
            await DecoratedCommand.ExecuteAsync(parameter);
        }
        catch (System.OperationCanceledException)
        {
            // OperationCanceledException derives from Exception, so this clause must come before
            // the general one for cancellation to be logged apart from errors.
            LogCancelled();
        }
        catch (System.Exception e)
        {
            LogErrorExecutingCommand(e);
        }
    }

    [LoggerMessage(
        Level = LogLevel.Information,
        Message = "Cancelled")]
    private partial void LogCancelled();

    [LoggerMessage(
        Level = LogLevel.Error,
        Message = "Error executing command")]
    private partial void LogErrorExecutingCommand(System.Exception e);
}
