namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// A feature that acts on the arguments the app was invoked with.
/// </summary>
public interface IOnInvokeWithArgs
{
    Task OnInvoke(IStartupArgumentsAccessor argAccessor);
}
