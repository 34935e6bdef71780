using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Shell.Abstractions.Tests;

public class ShellAbstractionsTests
{
    private class TabView;

    [Test]
    public void NavigationUri_SplitsSegmentsAfterRoot_WithTheirArguments()
    {
        var uri = new NavigationUri("lorberel://Main//threatprotection?to=scanner&from=tray/");

        var segments = uri.Segments.ToArray();

        Assert.That(segments.Select(s => s.Name), Is.EqualTo(new[] { "", "Main", "threatprotection" }));
        Assert.That(segments[2].Arguments["to"], Is.EqualTo("scanner"));
        Assert.That(new NavigationSegment("MAIN?x=1"), Is.EqualTo(segments[1]));
    }

    [Test]
    public void DesensitizeLink_HidesTokenAndVerifier()
    {
        var link = "lorberel://login?exchange_token=abc&action=x&verifier=def";

        Assert.That(link.DesensitizeLink(),
            Is.EqualTo("lorberel://login?exchange_token=exchange_token_placeholder&action=x&verifier=verifier_placeholder"));
    }

    [Test]
    public void DeepLinkRegistration_MatchesActionIgnoringCase_AndRequiredParameters()
    {
        var registration = new DeepLinkHandlerRegistration(typeof(object), "purchase").WithRequiredParameter("plan", "1Y");

        Assert.That(registration.CanHandle(new DeepLink(new Uri("lorberel://PURCHASE?plan=1m&plan=1y"))), Is.True);
        Assert.That(registration.CanHandle(new DeepLink(new Uri("lorberel://purchase?plan=1m"))), Is.False);
        Assert.That(registration.CanHandle(new DeepLink(new Uri("lorberel://login?plan=1y"))), Is.False);
    }

    [Test]
    public void AddToMainZone_RegistersTabWithUriAndAvailabilityFromTheContainer()
    {
        var available = false;
        var provider = new ServiceCollection()
            .AddToMainZone<TabView>("dwm", r => r.WithNavigationUri("darkWebMonitor").WithAvailability(_ => available))
            .BuildServiceProvider();

        var registration = provider.GetRequiredService<MainZoneItemRegistration>();

        Assert.That((registration.Id, registration.NavigationUri, registration.IsAvailable()), Is.EqualTo(("dwm", "darkWebMonitor", false)));
        available = true;
        Assert.That(registration.IsAvailable(), Is.True);
        Assert.That(provider.GetService<TabView>(), Is.Not.Null);
    }
}
