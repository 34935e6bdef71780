using Microsoft.Extensions.Options;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Infrastructure.Settings;

/// <summary>
/// The service is ready once the app has written its settings: the Threat Protection folder path is known.
/// </summary>
public sealed class SettingsReadiness : ISettingsReadiness, IDisposable
{
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly TaskCompletionSource _ready = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly IDisposable? _onChange;

    public SettingsReadiness(IOptionsMonitor<ThreatProtectionSettings> settings)
    {
        _settings = settings;
        _onChange = settings.OnChange(_ => Check());
        Check();
    }

    public bool IsReady => _ready.Task.IsCompleted;

    public Task WhenReady(TimeSpan timeout, CancellationToken ct) => _ready.Task.WaitAsync(timeout, ct);

    private void Check()
    {
        if (!string.IsNullOrEmpty(_settings.CurrentValue.ThreatProtectionFolderPath))
        {
            _ready.TrySetResult();
        }
    }

    public void Dispose() => _onChange?.Dispose();
}
