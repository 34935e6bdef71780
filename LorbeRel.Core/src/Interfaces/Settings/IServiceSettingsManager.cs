namespace LorbeRel.Core.Interfaces.Settings;

public interface IServiceSettingsManager
{
    void SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled);
}
