namespace LorbeRel.Core.Interfaces.Connection;

public interface IPreferredLocationPersistedSettings
{
    Task<bool> GetIsFastestChosenForPreferredLocation();
}
