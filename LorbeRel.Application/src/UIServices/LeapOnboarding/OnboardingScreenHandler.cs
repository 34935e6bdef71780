using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Application.ViewModels.Shell.ModularZones.LeapOnboarding;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

/// <summary>
/// Opens the onboarding screen with the steps the modules placed in the onboarding zone; fails when
/// no module added any.
/// </summary>
public class OnboardingScreenHandler(INavigator navigator, IDispatcher dispatcher, LeapOnboardingZone zone) : IStartupViewHandler
{
    public const string Target = "Onboarding";

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        if (zone.Views.Count == 0)
        {
            return false;
        }

        await dispatcher.InvokeAsync(() => navigator.Navigate(Target, cancellationToken), cancellationToken);
        return true;
    }
}
