using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Helpers;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection;

public static class ProductSelectionModuleExtension
{
    public static void AddProductSelectionModule(this IServiceCollection collection)
    {
        collection.AddSingleton<ProductSelectionViewModel>();
        collection.AddSingleton<IWizardStep>(provider => provider.GetRequiredService<ProductSelectionViewModel>());

        collection.AddTransient<UserConsentPopupViewModel>();
        collection.AddTransient<ConsentInformationViewModel>();
        collection.AddTransient<ConsentCustomizationViewModel>();
        collection.AddTransient<IDisclaimerSelector, DisclaimerSelector>();
    }
}
