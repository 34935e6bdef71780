/*
 * Builds the dependency-injection container: module registrations first, then the main window
 * pieces, MediatR handlers from four assemblies, feature configuration, logging and a few
 * adapters. The main window, the view model and the action state are singletons.
 */
using System;
using System.IO;
using System.Reflection;
using FeatureConfig;
using FeatureConfig.Abstractions;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using BrareVan.Liberation.Configuration;
using BrareVan.TelriRen.Execution.Modules;
using BrareVan.TelriRen.Helpers;
using BrareVan.TelriRen.Shared;
using BrareVan.TelriRen.Shared.Logging;
using BrareVan.TelriRen.Shared.Modules;
using BrareVan.TelriRen.WizardSteps;
using BrareVan.TelriRen.WizardSteps.Steps.Installation;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection;
using BrareVan.TelriRen.WizardSteps.Steps.Welcome;
using BrareVan.Validation.FileSigning;
using RalsaFen.Controls.Notifications;

namespace BrareVan.TelriRen;

public static class MelranexContainer
{
    public static IServiceProvider Build()
    {
        var collection = new ServiceCollection();
        collection.AddExecutionModule();
        collection.AddSharedServices();
        collection.AddWelcomeModule();
        collection.AddProductSelectionModule();
        // Later registrations of the same service type win when a single instance is resolved, so
        // these come before the app's own registrations below.
        collection.AddInstallationModule();

        AddUiViews(collection);
        AddMediatR(collection);
        AddFeatureConfig(collection);

        LogsConfigurator.AddLogging(collection);
        // IDispatcher is transient, so each resolve gets a new UiDispatcher.
        collection.AddTransient<IDispatcher, UiDispatcher>();
        collection.AddSingleton<ISandboxAssembliesCacheProvider, SandboxAssembliesCacheProvider>();

        collection.AddTransient<IFileSigningValidator, FileSigningValidatorAdapter>();

        return collection.BuildServiceProvider();
    }

    private static void AddMediatR(IServiceCollection collection)
    {
        collection.AddMediatR(Assembly.GetExecutingAssembly(),
            SharedAssembly.Assembly,
            WizardStepsAssembly.Assembly,
            BrareVan.TelriRen.Execution.ExecutionAssembly.Assembly);
    }

    private static void AddUiViews(IServiceCollection collection)
    {
        // As a singleton, every consumer, MainViewModel included, sees the same primary and
        // secondary actions.
        collection.AddSingleton<IMainActionState, MainActionState>();
        collection.AddSingleton<MainWindow>();
        collection.AddSingleton<MainViewModel>();
    }

    private static void AddFeatureConfig(IServiceCollection collection)
    {
        // The factory is built on first resolve, taking the file provider, entry assembly version
        // and logger factory from the container. The version string must parse as a Version (for
        // example "1.2.3"), or resolving throws.
        collection.AddSingleton<IFeatureConfigFactory>(p =>
        {
            return new FeatureConfigFactoryBuilder()
                .WithFileProvider(p.GetService<IFileProvider>())
                .WithInMemoryCache()
                .WithAppEnvironment("Default", new Version(p.GetService<ISandboxAssembliesCacheProvider>().EntryAssemblyVersion()))
                .WithConfigSettings(new FeatureConfig.Core.Model.ConfigSettings
                {
                    RefreshTimeSpan = TimeSpan.FromDays(99)
                })
                .WithLogger(p.GetService<ILoggerFactory>())
                .Build();
        });
        // A single IFeatureConfig named "TelriRen" is shared by the whole app.
        collection.AddSingleton<IFeatureConfig>(p => p.GetService<IFeatureConfigFactory>().Create("TelriRen"));
    }
}
