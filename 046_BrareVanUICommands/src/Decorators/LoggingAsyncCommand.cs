/*
 * Calls LoggingTraceIdContext.ForceSet before each execution and then awaits the wrapped command;
 * the factory places it as the outermost decorator.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.UI.Commands.Decorators;

internal sealed class LoggingAsyncCommand<T> : BaseAsyncCommand<T>
{
    public LoggingAsyncCommand(IAsyncRelayCommand<T> decoratedCommand) : base(decoratedCommand)
    {
    }

    public override async Task ExecuteAsync(T? parameter)
    {
        LoggingTraceIdContext.ForceSet();
        await DecoratedCommand.ExecuteAsync(parameter);
    }
}
