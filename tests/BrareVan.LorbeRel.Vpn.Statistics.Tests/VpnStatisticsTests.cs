using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data;

namespace BrareVan.LorbeRel.Vpn.Statistics.Tests;

public class VpnStatisticsTests
{
    private static readonly DateTime Wednesday = new(2026, 12, 16, 12, 0, 0);

    private static Task<Data.VpnUse> Use(params (VpnState State, DateTime At)[] beats) =>
        new VpnStatisticsProducer(new History(beats.Select(b => new VpnStateHeartbeatDto(b.State, new DateTimeOffset(b.At, TimeSpan.Zero))).ToArray()))
            .GetVpnUse(Wednesday, DayOfWeek.Monday, TimeZoneInfo.Utc);

    [Test]
    public async Task ConnectedTime_IsCountedPerDay()
    {
        var use = await Use((VpnState.Connected, Wednesday.AddDays(-2).AddHours(-2)), (VpnState.Disconnected, Wednesday.AddDays(-2).AddHours(1)));

        Assert.That(use.ThisWeek.VpnOn[DayOfWeek.Monday], Is.EqualTo(TimeSpan.FromHours(3)));
        Assert.That(use.ThisWeek.VpnOn[DayOfWeek.Tuesday], Is.EqualTo(TimeSpan.Zero));
    }

    [Test]
    public async Task OpenConnection_CountsUntilNow_AndAcrossTheWeekStart()
    {
        var use = await Use((VpnState.Connected, Wednesday.AddDays(-2).AddHours(-13)));

        Assert.That(use.LastWeek.VpnOn[DayOfWeek.Sunday], Is.EqualTo(TimeSpan.FromHours(1)).Within(TimeSpan.FromMilliseconds(1)));
        Assert.That(use.ThisWeek.VpnOn[DayOfWeek.Monday], Is.EqualTo(TimeSpan.FromHours(24)));
        Assert.That(use.ThisWeek.VpnOn[DayOfWeek.Wednesday], Is.EqualTo(TimeSpan.FromHours(12)));
    }

    [Test, SetCulture("de-DE")]
    public void StartDayOfWeek_FollowsTheUserCulture() =>
        Assert.That(new TimeProvider().GetStartDayOfWeek(), Is.EqualTo(DayOfWeek.Monday));

    private sealed class History(VpnStateHeartbeatDto[] beats) : IQuery
    {
        public Task<TResult?> Query<TRequest, TResult>(TRequest data, Func<PipeError, Exception> toException, QueryOptions options = default, CancellationToken ct = default)
            => Task.FromResult((TResult?)(object)beats);

        public Task<TResult?> Query<TRequest, TResult>(TRequest data, QueryOptions options = default, CancellationToken ct = default) => throw new NotSupportedException();
        public bool TryRegisterDeferredContinuationOf<TRequest, TResult>() => throw new NotSupportedException();
        public bool TryRegister<TRequest, TResult>(Func<TRequest, Task<TResult?>> handler, CancellationToken ct = default) => throw new NotSupportedException();
        public void Unregister<TRequest, TResult>() => throw new NotSupportedException();
    }
}
