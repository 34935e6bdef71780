namespace LorbeRel.Core.Interfaces.Bus;

public interface ITokenChecker
{
    Task<T> TokenCheck<T>(Func<string, Task<T>> functionToExecute, CancellationToken token = default);
}
