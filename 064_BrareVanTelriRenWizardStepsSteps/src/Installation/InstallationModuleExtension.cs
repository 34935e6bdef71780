/*
 * Registers the installation and installation-finished wizard steps, their views and view models,
 * and the services used to download, install, uninstall and report on products. The public entry
 * point adds the two steps as IWizardStep first and then calls the three private or internal
 * helpers. The step registrations forward to the concrete view model singletons, so the wizard,
 * the views and other consumers all share one instance per step.
 */
using BrareVan.LibNudler;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.LibNudler;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Browser;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions.Installers;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress;
using BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation;

public static class InstallationModuleExtension
{
    /// <summary>
    /// Calling the helpers after the IWizardStep lines is fine because the factory lambdas resolve
    /// InstallationViewModel only when a step is requested, after the container is built.
    /// </summary>
    public static void AddInstallationModule(this IServiceCollection collection)
    {
        // Resolving all IWizardStep services returns them in registration order, so the
        // installation step comes before the installation-finished step.
        collection.AddSingleton<IWizardStep>(provider => provider.GetRequiredService<InstallationViewModel>());
        collection.AddSingleton<IWizardStep>(provider => provider.GetRequiredService<InstallationFinishedViewModel>());

        AddUiViews(collection);
        AddInstallation(collection);
        AddInstallationFinished(collection);
    }

    private static void AddUiViews(IServiceCollection collection)
    {
        collection.AddSingleton<InstallationView>();
        collection.AddSingleton<InstallationViewModel>();
        // Forwards to the same singleton as the concrete type and the IWizardStep entry, so
        // changes made through IInstallationViewModel are seen by every other holder of the view
        // model.
        collection.AddSingleton<IInstallationViewModel>(provider => provider.GetRequiredService<InstallationViewModel>());
        collection.AddSingleton<InstallationFinishedView>();
        collection.AddSingleton<InstallationFinishedViewModel>();
    }

    /// <summary>
    /// Internal rather than private, so code in the same assembly can add the installation services
    /// without the views or wizard steps.
    /// </summary>
    internal static void AddInstallation(IServiceCollection collection)
    {
        // Transient services get a new instance on every resolve; any state they keep lasts only
        // as long as the object that received them.
        collection.AddTransient<INudlerUrlGenerator, NudlerUrlGenerator>();
        collection.AddTransient<IProductDownloader, ProductDownloader>();
        collection.AddTransient<IChromiumExtensionInstaller, ChromiumExtensionInstaller>();
        collection.AddTransient<IFirefoxExtensionInstaller, FirefoxExtensionInstaller>();
        collection.AddTransient<IProductInstaller, ProductInstaller>();
        collection.AddTransient<IFileDownloader, FileDownloader>();
        collection.AddTransient<IFirefoxLauncher, FirefoxLauncher>();
        collection.AddTransient<IFirefoxInformationProvider, FirefoxInformationProvider>();
        // ILorbeRelInstaller is registered twice; a single resolve returns the last registration,
        // while resolving all instances returns both.
        collection.AddSingleton<ILorbeRelInstaller, LorbeRelInstaller>();
        // Singletons here are created once and shared by every service that depends on them for
        // the container's lifetime.
        collection.AddSingleton<ILorbeRelInstallationEventsReporter, LorbeRelInstallationEventsReporter>();
        collection.AddSingleton<IFileVersionProvider, FileVersionProvider>();
        collection.AddSingleton<ILorbeRelInstaller, LorbeRelInstaller>();
        collection.AddSingleton<IDomainContainer, DomainContainer>();
        collection.AddTransient<IVpnDownloadUrlProvider, VpnDownloadUrlProvider>();
        collection.AddTransient<IRalreRaExtensionInstaller, RalreRaExtensionInstaller>();
        collection.AddTransient<ILorbeRelExtensionInstaller, LorbeRelExtensionInstaller>();
        collection.AddTransient<IBridaLiaInstallationChecker, BridaLiaInstallationChecker>();
        collection.AddTransient<IProgressFaker, ProgressFaker>();
        collection.AddTransient<IBrowserVersionProvider, BrowserVersionProvider>();
        collection.AddTransient<IProductUninstaller, ProductUninstaller>();
    }

    /// <summary>
    /// Also internal, so the finalizers can be registered on their own, independently of
    /// AddInstallation.
    /// </summary>
    internal static void AddInstallationFinished(IServiceCollection collection)
    {
        collection.AddTransient<IInstallationResultFinalizer, InstallationResultFinalizer>();
        collection.AddTransient<IInstallationFinishedActionsFinalizer, InstallationFinishedActionsFinalizer>();
    }
}
