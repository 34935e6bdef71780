namespace LorbeRel.Core.Interfaces.Settings;

public interface IUserConnectionIntentSetting
{
    Task<bool> GetLastUserIntentWasToConnect();

    Task SetLastUserIntentWasToConnect(bool intentWasToConnect);
}
