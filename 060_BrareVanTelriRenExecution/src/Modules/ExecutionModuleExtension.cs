/*
 * Registers this module's startup actions, their executor and the wizard-step executor in a
 * dependency-injection container. Everything registered as IStartupAction is later handed as one
 * sequence to StartupActionExecutor, which sorts it by Weight.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.TelriRen.Execution.Startup;
using BrareVan.TelriRen.Execution.Startup.Actions;
using BrareVan.TelriRen.Execution.WizardSteps;

namespace BrareVan.TelriRen.Execution.Modules;

public static class ExecutionModuleExtension
{
    public static void AddExecutionModule(this IServiceCollection collection)
    {
        AddStartup(collection);
        AddWizardSteps(collection);

        collection.AddSingleton<IStartupAction, FeatureConfigPreloader>();
    }

    private static void AddStartup(IServiceCollection collection)
    {
        collection.AddTransient<IStartupAction, StartupArgumentsInitializer>();
        collection.AddTransient<IStartupAction, AnalyticsInitializer>();
        collection.AddTransient<IStartupAction, AppThemeSetter>();
        collection.AddTransient<IStartupAction, LocalizationInitializer>();

        collection.AddTransient<StartupActionExecutor>();
    }

    private static void AddWizardSteps(IServiceCollection collection)
    {
        // Both interface registrations resolve to the one concrete singleton, so the startup run
        // and wizard navigation requests share a single instance and its current step.
        collection.AddSingleton<IWizardStepsExecutor, WizardStepsExecutor>(provider => provider.GetRequiredService<WizardStepsExecutor>());
        collection.AddSingleton<IStartupAction, WizardStepsExecutor>(provider => provider.GetRequiredService<WizardStepsExecutor>());
        collection.AddSingleton<WizardStepsExecutor>();
    }
}
