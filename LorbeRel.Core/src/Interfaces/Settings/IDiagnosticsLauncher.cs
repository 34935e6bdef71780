namespace LorbeRel.Core.Interfaces.Settings;

public interface IDiagnosticsLauncher
{
    void Start();
}
