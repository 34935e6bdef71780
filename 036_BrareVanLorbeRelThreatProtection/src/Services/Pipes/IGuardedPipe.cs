using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

public interface IGuardedPipe
{
    Task<(bool Success, TResult Value)> Query<TRequest, TResult>(TRequest request, TResult fallback, ReadinessCondition condition,
        Func<PipeError, Exception> toException, CancellationToken cancellationToken = default);

    Task<bool> Command<TCommand>(TCommand command, ReadinessCondition condition, Func<PipeError, Exception> toException,
        bool isRetryable = false, CancellationToken cancellationToken = default);
}
