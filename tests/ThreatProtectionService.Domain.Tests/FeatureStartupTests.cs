using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Domain.Services;
using ThreatProtectionService.Infrastructure.Settings;

namespace ThreatProtectionService.Domain.Tests;

public class FeatureStartupTests
{
    private sealed class Feature(bool fails) : IThreatProtectionService
    {
        public List<string> Steps { get; } = [];
        public bool IsStarted { get; set; }
        public Task Initialize() => Step("init");
        public Task Stop() => Step("stop");
        public Task Shutdown() => Step("shutdown");

        private Task Step(string name)
        {
            Steps.Add(name);
            return fails ? throw new InvalidOperationException(name) : Task.CompletedTask;
        }
    }

    private sealed class Settings : IOptionsMonitor<ThreatProtectionSettings>
    {
        private Action<ThreatProtectionSettings, string?>? _listener;
        public ThreatProtectionSettings CurrentValue { get; private set; } = new();
        public ThreatProtectionSettings Get(string? name) => CurrentValue;

        public IDisposable OnChange(Action<ThreatProtectionSettings, string?> listener)
        {
            _listener = listener;
            return new CancellationTokenSource();
        }

        public void Write(ThreatProtectionSettings value) => _listener!(CurrentValue = value, null);
    }

    [Test]
    public async Task EveryFeatureGetsEachStepWhenAnotherFails()
    {
        var failing = new Feature(fails: true);
        var healthy = new Feature(fails: false);
        var control = new FeaturesControl([failing, healthy], NullLogger<FeaturesControl>.Instance);

        await control.Initialize(CancellationToken.None);
        await control.Stop();
        await control.Shutdown();

        Assert.That(healthy.Steps, Is.EqualTo(new[] { "init", "stop", "shutdown" }));
        Assert.That(control.IsRunning(), Is.False);
        healthy.IsStarted = true;
        Assert.That(control.IsRunning(), Is.True);
    }

    [Test]
    public async Task ReadinessWaitsForTheAppsSettings()
    {
        var settings = new Settings();
        var readiness = new SettingsReadiness(settings);
        var waiting = readiness.WhenReady(Timeout.InfiniteTimeSpan, CancellationToken.None);

        Assert.That(readiness.IsReady, Is.False);
        Assert.ThrowsAsync<TimeoutException>(() => readiness.WhenReady(TimeSpan.FromMilliseconds(10), CancellationToken.None));

        settings.Write(new ThreatProtectionSettings { ThreatProtectionFolderPath = "/tmp/tp" });
        await waiting;
        Assert.That(readiness.IsReady, Is.True);
    }
}
