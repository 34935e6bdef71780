using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.Settings;

/// <summary>
/// The app's saved settings, kept in the user settings store under one key; read once, then every
/// change is written through.
/// </summary>
public class AppSettingsManager(ISettings settings) : IAppSettingsManager
{
    private const string Key = "App";
    private readonly object _lock = new();
    private SettingsDto? _current;

    public SettingsDto Get()
    {
        lock (_lock)
        {
            return _current ??= settings.Get<SettingsDto>(Key).GetAwaiter().GetResult() ?? new SettingsDto();
        }
    }

    public void Save(Action<SettingsDto> update)
    {
        lock (_lock)
        {
            var current = Get();
            update(current);
            settings.Write(Key, current).GetAwaiter().GetResult();
        }
    }
}
