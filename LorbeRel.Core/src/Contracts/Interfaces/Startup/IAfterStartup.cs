namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IAfterStartup : IAppEvent
{
    Task OnAfterStartup();
}
