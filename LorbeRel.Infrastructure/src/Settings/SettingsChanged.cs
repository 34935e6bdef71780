namespace LorbeRel.Infrastructure.Settings;

/// <summary>A user's setting written by the app, published to the service over the pipes.</summary>
public sealed record SettingsChanged(string UserName, string Key, string Value);
