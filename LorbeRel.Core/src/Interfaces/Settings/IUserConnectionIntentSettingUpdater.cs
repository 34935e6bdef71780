namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// Marks the handler that keeps the stored connect intent in step with the user's disconnects.
/// </summary>
public interface IUserConnectionIntentSettingUpdater
{
}
