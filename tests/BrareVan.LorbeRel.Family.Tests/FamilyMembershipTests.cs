using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Api;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Devices;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Family.Storage;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Family.Tests;

/// <summary>
/// The membership and the device id, fetched from and registered with the local group service.
/// </summary>
public partial class FamilyEventsTests
{
    private string _groups = "[]";
    private int _registrations;

    private class Changes : IEventHandler<FamilyAvailabilityChanged>
    {
        public int Count;
        public Task Handle(FamilyAvailabilityChanged message, CancellationToken token) => Task.FromResult(Interlocked.Increment(ref Count));
    }

    private void MapGroupsAndDevices()
    {
        _server.MapGet("/v1/users/groups", () => _groups == "fail" ? Results.StatusCode(503) : Results.Text(_groups, "application/json"));
        _server.MapPost("/v1/devices", () => Results.Json(new { uuid = $"device-{Interlocked.Increment(ref _registrations)}" }));
    }

    [Test]
    public async Task Membership_ComesFromTheFirstGroup_SurvivesAFailedFetch_AndIsForgottenOnLogout()
    {
        var changes = new Changes();
        var provider = new ServiceCollection().AddLogging()
            .AddEventBus(bus => bus.AddDefaultQueue())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(changes)
            .Configure<FamilyFeatureConfig>(config => config.IsFamilyEnabled = true)
            .BuildServiceProvider();
        provider.GetRequiredService<IEventBusInitializer>().Start(CancellationToken.None);
        var availability = new FamilyAvailability(new FamilyApiClient(Processor()), provider.GetRequiredService<IEventFacade>(),
            provider.GetRequiredService<IOptionsMonitor<FamilyFeatureConfig>>(), NullLogger<FamilyAvailability>.Instance);
        Assert.That(availability.IsMembershipKnown, Is.False);

        _groups = """[{"name":"Home","max_seats":6,"used_seats":2,"role":"manager","send_events":true,"members":[{"name":"Ann","role":"supervised"}]}]""";
        await availability.Handle(new FamilyGroupChanged(), CancellationToken.None);
        Assert.That(availability.Membership, Is.EqualTo(new FamilyMembership(FamilyRole.Manager, 6, 2, true)
            { GroupName = "Home", Members = [new FamilyMember("Ann", FamilyRole.Supervised)] }));
        Assert.That(availability.IsAvailable);

        _groups = "fail";
        await availability.Refresh(CancellationToken.None);
        Assert.That(availability.Membership?.GroupName, Is.EqualTo("Home"));

        await availability.OnBeforeLogout(CancellationToken.None);
        Assert.That(availability is { IsMembershipKnown: false, Membership: null });
        Assert.That(() => changes.Count, Is.EqualTo(2).After(2000, 50));
    }

    [Test]
    public async Task Device_IsRegisteredOnce_AndItsIdKeptInSqlite()
    {
        var api = new FamilyApiClient(Processor());
        var before = _registrations;
        var first = await new FamilyDevice(new FamilyDatabase(_path, NullLogger<FamilyDatabase>.Instance), api, new LoggedIn()).GetId(CancellationToken.None);
        var again = await new FamilyDevice(new FamilyDatabase(_path, NullLogger<FamilyDatabase>.Instance), api, new LoggedIn()).GetId(CancellationToken.None);
        Assert.That(again, Is.EqualTo(first).And.StartsWith("device-"));
        Assert.That(_registrations - before, Is.EqualTo(1));
    }
}
