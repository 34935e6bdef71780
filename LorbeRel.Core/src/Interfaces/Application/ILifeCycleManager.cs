namespace LorbeRel.Core.Interfaces.Application;

/// <summary>Ends the desktop app (the stay-connected popup's "disable meshnet and quit" choice).</summary>
public interface ILifeCycleManager
{
    void ShutdownApp();
}
