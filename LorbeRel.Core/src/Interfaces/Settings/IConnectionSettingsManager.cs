namespace LorbeRel.Core.Interfaces.Settings;

public interface IConnectionSettingsManager
{
    Task SetPostQuantumCryptographyEnabled(bool enabled);
}
