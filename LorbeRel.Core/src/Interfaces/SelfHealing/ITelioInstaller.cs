namespace LorbeRel.Core.Interfaces.SelfHealing;

public interface ITelioInstaller
{
    void InstallTelioAndDependencies();
}
