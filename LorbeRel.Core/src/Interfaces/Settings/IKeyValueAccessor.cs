namespace LorbeRel.Core.Interfaces.Settings;

public interface IKeyValueAccessor
{
    Task<bool> UpdateKeyValue(string userName, string key, string value);
}
