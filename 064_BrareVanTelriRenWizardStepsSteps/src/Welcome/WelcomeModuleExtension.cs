using BrareVan.TelriRen.Execution.WizardSteps;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.TelriRen.WizardSteps.Steps.Welcome;

public static class WelcomeModuleExtension
{
    public static void AddWelcomeModule(this IServiceCollection collection)
    {
        collection.AddSingleton<WelcomeViewModel>();
        collection.AddSingleton<IWizardStep>(provider => provider.GetRequiredService<WelcomeViewModel>());
    }
}
