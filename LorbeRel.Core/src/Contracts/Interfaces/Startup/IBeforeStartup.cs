namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IBeforeStartup : IAppEvent
{
    Task OnBeforeStartup();
}
