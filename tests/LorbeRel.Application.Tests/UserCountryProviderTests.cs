using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Application.Services.Service;
using LorbeRel.Core.Models.IP;
using LorbeRel.Infrastructure.IP;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Application.Tests;

public class UserCountryProviderTests
{
    [Test]
    public async Task TheCountryIsTheOneTheServiceLastFoundAndNoneWhenItDoesNotAnswerInTime()
    {
        var known = new UserCountryProvider(new Queries(new IpLocationInfo { IpInfo = new IpInfo { CountryCode = "DE" } }), NullLogger<UserCountryProvider>.Instance);
        var silent = new UserCountryProvider(new Queries(null), NullLogger<UserCountryProvider>.Instance);

        Assert.That(await known.GetCountryCode(TimeSpan.FromSeconds(3), CancellationToken.None), Is.EqualTo("DE"));
        Assert.That(await silent.GetCountryCode(TimeSpan.FromMilliseconds(50), CancellationToken.None), Is.Null);
    }

    // The service's answer to IpInfoRequest; a silent service never answers and the wait runs out.
    private sealed class Queries(IpLocationInfo? location) : IQuerySource
    {
        public Task<T> Query<T>(IQueryRequest<T> request, CancellationToken ct) => throw new NotSupportedException();

        public async Task<R> Query<T, R>(T request, Func<PipeError, Exception> toException, CancellationToken ct)
        {
            if (location is null) await Task.Delay(Timeout.Infinite, ct);
            return (R)(object)location!;
        }
    }
}
