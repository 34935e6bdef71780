using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

/// <summary>
/// Runs every registered handler of TStep according to the plan.
/// </summary>
public interface IStepExecutor<TStep> where TStep : class
{
    /// <summary>
    /// Executes specified handler
    /// </summary>
    /// <param name="token">Cancellation token</param>
    Task Execute(CancellationToken token = default);
}

/// <summary>
/// Like IStepExecutor of TStep, but one argument is given to all handlers.
/// </summary>
public interface IStepExecutor<TStep, in TArg> where TStep : class
{
    /// <summary>
    /// Executes specified handler
    /// </summary>
    /// <param name="argument">Argument to pass</param>
    /// <param name="token">Cancellation token</param>
    Task Execute(TArg argument, CancellationToken token = default);
}
