namespace LorbeRel.Core.Contracts.Interfaces.Application;

public interface IApplicationEvents
{
    event EventHandler ShutdownStarted;
}
