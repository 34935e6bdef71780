using System.Collections.Concurrent;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;
using BrareVan.LorbeRel.Connection.TimeToConnect.Reporting;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.TimeToConnect.Tests;

public class TimeToConnectTests
{
    private static readonly string Prefix = $"brarevan\\test\\{Guid.NewGuid():N}\\";
    private readonly IKeyStorage _keys = new SecureKeyStorage(new SameUserProcessTrust());
    private CancellationTokenSource _stop = null!;
    private RecordingAnalytics _analytics = null!;
    private ITimeToConnectReporter _reporter = null!;

    private IServiceCollection Endpoint(string name, string observed) => PipeEndpoint.Create(_keys, Prefix + name, Prefix + observed);

    [SetUp]
    public async Task SetUp()
    {
        (_stop, _analytics) = (new(), new());
        var id = Guid.NewGuid();
        var service = Endpoint($"service{id}", $"app{id}")
            .AddSingleton<IDeveloperAnalytics>(_analytics)
            .AddTimeToConnectAggregation()
            .BuildServiceProvider();
        var app = Endpoint($"app{id}", $"service{id}")
            .Configure<ConnectionFeatureConfig>(c => c.IsNewTimeToConnectTrackingEnabled = true)
            .AddTimeToConnectReporting()
            .BuildServiceProvider();
        service.ActivateTimeToConnectAggregation();
        await service.GetRequiredService<PipeHost>().Start(_stop.Token);
        await app.GetRequiredService<PipeHost>().Start(_stop.Token);
        _reporter = app.GetRequiredService<ITimeToConnectReporter>();
    }

    [TearDown]
    public void TearDown() => _stop.Cancel();

    private async Task<Guid> Connect(DateTimeOffset intent, TimeSpan toSecured)
    {
        var connectionId = Guid.NewGuid();
        await _reporter.OpenAttempt(connectionId, Guid.NewGuid(), "ValsaLia", "QuickConnect", intent);
        _reporter.Mark(connectionId, TimeToConnectCheckpoint.Secured, intent + toSecured);
        return connectionId;
    }

    [Test]
    public async Task AttemptAndCheckpoints_SendOneRecordOnSecured()
    {
        var connectionId = await Connect(DateTimeOffset.UtcNow.AddSeconds(-3), TimeSpan.FromMilliseconds(2345));

        var record = await _analytics.Next();
        Assert.That(record["ConnectionId"], Is.EqualTo(connectionId.ToString()));
        Assert.That(record["Protocol"], Is.EqualTo("ValsaLia"));
        Assert.That(record["TotalDurationMs"], Is.EqualTo(2345));
        Assert.That(record["CheckpointCount"], Is.EqualTo(2));
    }

    [Test]
    public async Task AttemptOlderThanTenMinutes_IsDropped()
    {
        await Connect(DateTimeOffset.UtcNow.AddMinutes(-11), TimeSpan.FromSeconds(1));
        var fresh = await Connect(DateTimeOffset.UtcNow, TimeSpan.FromSeconds(1));

        Assert.That((await _analytics.Next())["ConnectionId"], Is.EqualTo(fresh.ToString()));
    }

    private sealed class RecordingAnalytics : IDeveloperAnalytics
    {
        private readonly BlockingCollection<Dictionary<string, object>> _sent = [];

        public Task<Dictionary<string, object>> Next() => Task.Run(() => _sent.Take(new CancellationTokenSource(5000).Token));

        public BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(Dictionary<string, object> data, string debugJson = null!)
        {
            _sent.Add(data);
            return default;
        }

        public BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(string message, LogLevel level, int? arbitraryIntegerValue = null, string debugJson = null!) => throw new NotSupportedException();
        public BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(string message, string type, int? code = null, string developerNote = null!, string debugJson = null!) => throw new NotSupportedException();
        public BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(Dictionary<string, object> data, string debugJson = null!) => throw new NotSupportedException();
        public BridaLiaAnalyticsResult SendExceptionHandlingEvent(string errorName, int errorCode = -1, string debugJson = null!) => throw new NotSupportedException();
    }
}
