namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IAfterInit : IAppEvent
{
    Task OnAfterInit();
}
