namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IBeforeDisplayRootView : IAppEvent
{
    Task OnBeforeDisplayRootView();
}
