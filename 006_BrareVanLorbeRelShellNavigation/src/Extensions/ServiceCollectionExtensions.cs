/*
 * Registers the navigator and every part of its pipeline in a
 * Microsoft.Extensions.DependencyInjection service collection. AddNavigation is the only public
 * entry point, and it chains private helpers that add parent resolvers, instance resolvers,
 * activators, deactivation trackers and finally the pipeline executor with its processors. Every
 * registration is a singleton. Where several implementations share an interface, consumers that
 * take IEnumerable<T> receive them in the order they are added here, and that order is what makes
 * first-match strategies and pipeline steps run in sequence.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Navigation.Activation;
using BrareVan.LorbeRel.Shell.Navigation.Activation.Strategies;
using BrareVan.LorbeRel.Shell.Navigation.Arguments;
using BrareVan.LorbeRel.Shell.Navigation.Configuration;
using BrareVan.LorbeRel.Shell.Navigation.Deactivation;
using BrareVan.LorbeRel.Shell.Navigation.Deactivation.Strategies;
using BrareVan.LorbeRel.Shell.Navigation.Parent;
using BrareVan.LorbeRel.Shell.Navigation.Resolving;
using BrareVan.LorbeRel.Shell.Navigation.Resolving.Children;
using BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Finding;
using BrareVan.LorbeRel.Shell.Navigation.Resolving.Children.Selection;
using BrareVan.LorbeRel.Shell.Navigation.Validation;
using BrareVan.LorbeRel.Shell.Navigation.Window;
using BrareVan.LorbeRel.Shell.Navigation.Window.Activation;

namespace BrareVan.LorbeRel.Shell.Navigation.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddNavigation(this IServiceCollection services) =>
        services.AddSingleton<INavigator, Navigator>()
            .AddParentInstanceResolvers()
            .AddInstanceResolvers()
            .AddInstanceActivators()
            .AddDeactivationTrackers()
            .AddPipeline();

    /// <summary>
    /// CurrentParentOverride comes before NextNavigatableParentOverride, so ParentInstanceResolver
    /// tries it first and stops at the first non-null parent.
    /// </summary>
    private static IServiceCollection AddParentInstanceResolvers(this IServiceCollection services) =>
        services.AddSingleton<IParentInstanceResolveStrategy, CurrentParentOverride>()
            .AddSingleton<IParentInstanceResolveStrategy, NextNavigatableParentOverride>();

    /// <summary>
    /// Keyed registrations are reachable only by their key, here the Name of a ResolverStrategy
    /// value, and not by a plain IActivationInstanceResolver lookup.
    /// </summary>
    private static IServiceCollection AddInstanceResolvers(this IServiceCollection services) =>
        services.AddKeyedSingleton<IActivationInstanceResolver, IocInstanceResolver>(ResolverStrategy.ResolveInstance.Name)
            .AddChildInstanceResolving();

    private static IServiceCollection AddChildInstanceResolving(this IServiceCollection services) =>
        services.AddKeyedSingleton<IActivationInstanceResolver, ChildInParentInstanceResolver>(ResolverStrategy.FindInParent.Name)
            .AddChildFinders()
            .AddChildSelectors();

    private static IServiceCollection AddChildFinders(this IServiceCollection services) =>
        services.AddSingleton<IChildFinder, CaliburnChildFinder>()
            .AddSingleton<IChildFinder, NavigationContainerChildFinder>();

    private static IServiceCollection AddChildSelectors(this IServiceCollection services) =>
        services.AddSingleton<IChildSelector, NavigationUriSelector>()
            .AddSingleton<IChildSelector, InstanceTypeSelector>();

    /// <summary>
    /// All three activation strategies share one interface, and an IEnumerable consumer sees them
    /// in this order: CaliburnActivator, ActivateAwareInvoker, NavigationConductorActivator.
    /// </summary>
    private static IServiceCollection AddInstanceActivators(this IServiceCollection services) =>
        services.AddSingleton<IInstanceActivationStrategy, CaliburnActivator>()
            .AddSingleton<IInstanceActivationStrategy, ActivateAwareInvoker>()
            .AddSingleton<IInstanceActivationStrategy, NavigationConductorActivator>();

    /// <summary>
    /// As a singleton, this tracker's map of scopes lives as long as the container, which disposes
    /// it, along with any scopes still tracked, when the root provider is disposed.
    /// </summary>
    private static IServiceCollection AddDeactivationTrackers(this IServiceCollection services) =>
        services.AddSingleton<IDeactivationTrackingStrategy, CaliburnDeactivationTracker>();

    private static IServiceCollection AddPipeline(this IServiceCollection services) =>
        services.AddSingleton<INavigationPipelineExecutor, NavigationPipelineExecutor>()
            .AddPipelineProcessors();

    /// <summary>
    /// Enumerated in this order, Validator comes first and DeactivationTracker last.
    /// DeactivationTracker reads the configuration that ConfigurationResolver stores on the state,
    /// so it has to stay after it.
    /// </summary>
    private static IServiceCollection AddPipelineProcessors(this IServiceCollection services) =>
        services.AddSingleton<INavigationPipelineProcessor, Validator>()
            .AddSingleton<INavigationPipelineProcessor, ConfigurationResolver>()
            .AddSingleton<INavigationPipelineProcessor, WindowActivator>()
            .AddSingleton<INavigationPipelineProcessor, SizeConstraintSetter>()
            .AddSingleton<INavigationPipelineProcessor, ParentInstanceResolver>()
            .AddSingleton<INavigationPipelineProcessor, InstanceResolver>()
            .AddSingleton<INavigationPipelineProcessor, OnBeforeNavigatedInvoker>()
            .AddSingleton<INavigationPipelineProcessor, InstanceActivator>()
            .AddSingleton<INavigationPipelineProcessor, OnAfterNavigatedInvoker>()
            .AddSingleton<INavigationPipelineProcessor, DeactivationTracker>();
}
