using System.ComponentModel;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.Configuration;
using LorbeRel.Application.UIServices.LeapOnboarding;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Application.Tests;

/// <summary> The onboarding screen's walk (the flow its zone holds) over steps as modules add them, with the app's settings and event bus. </summary>
public class OnboardingTests
{
    [Test]
    public async Task TheAvailableStepsAreWalkedByPosition_ThenTheUserIsOnboardedAndTheMainScreenOpens()
    {
        var shell = new Shell();
        await using var provider = new ServiceCollection()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddLogging()
            .AddEventBus(bus => bus.AddDefaultQueue())
            .AddAppSettings(Path.Combine(Path.GetTempPath(), "onboarding-" + Guid.NewGuid(), "app.db"))
            .AddSingleton<INavigator>(shell).AddSingleton<IDispatcher>(shell)
            .AddTransient<LeapOnboardingFlow>()
            .AddTransient<OnboardingVisibilityHandler>()
            .BuildServiceProvider();
        provider.GetRequiredService<IEventBusInitializer>().Start(CancellationToken.None);
        Assert.That(await provider.GetRequiredService<OnboardingVisibilityHandler>().Execute(default), Is.True);
        var protection = new Step(20);
        var welcome = new Step(10);
        var unavailable = new Step(5) { IsAvailable = false };
        var flow = provider.GetRequiredService<LeapOnboardingFlow>();

        await flow.Start([protection, unavailable, welcome], default);
        Assert.That(flow.Current, Is.SameAs(welcome));
        welcome.RequestNext();
        Assert.That(flow.Current, Is.SameAs(protection));
        protection.CanLeave = false;
        await flow.Next(default);
        Assert.That(flow.Current, Is.SameAs(protection), "a step that holds on is not left");
        protection.CanLeave = true;
        await flow.Next(default);

        Assert.That((welcome.Completed, protection.Completed, unavailable.Completed), Is.EqualTo((true, true, false)));
        Assert.That(shell.Navigations, Is.EqualTo(new[] { "/Main" }));
        for (var i = 0; i < 100 && await provider.GetRequiredService<OnboardingVisibilityHandler>().Execute(default); i++)
        {
            await Task.Delay(50);
        }

        Assert.That(await provider.GetRequiredService<OnboardingVisibilityHandler>().Execute(default), Is.False, "the user is onboarded");
    }

    private sealed class Step(int position) : ILeapOnboardingStep
    {
        public bool IsAvailable = true;
        public bool CanLeave = true;
        public bool Completed;
        public int Position => position;
        public string AnalyticsScreenName => "step" + position;
        public event PropertyChangedEventHandler? PropertyChanged;
        public event EventHandler? NavigateNextRequested;
        public void RequestNext() => NavigateNextRequested?.Invoke(this, EventArgs.Empty);
        public Task<bool> EvaluateIsAvailable() => Task.FromResult(IsAvailable);
        public Task<bool> BeforeExit(CancellationToken ct) => Task.FromResult(CanLeave);
        public Task AfterAllStepsCompleted(CancellationToken ct) { Completed = true; return Task.CompletedTask; }
    }
}
