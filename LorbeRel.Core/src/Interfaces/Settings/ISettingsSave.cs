namespace LorbeRel.Core.Interfaces.Settings;

public interface ISettingsSave
{
    Task Update(string userName, string key, string value);
}
