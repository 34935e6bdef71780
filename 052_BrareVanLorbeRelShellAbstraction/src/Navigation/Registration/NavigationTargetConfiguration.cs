/*
 * Fluent builder for a navigation target's settings: each public method stores one value and
 * returns the same instance, so calls chain and a later call overrides an earlier one. The
 * internal getters let code in this assembly read the result. Anything never set keeps its initial
 * value: an empty name, FindInParent, no parent or view model type, and both flags false.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;

public sealed class NavigationTargetConfiguration
{
    internal string Name { get; private set; } = string.Empty;
    internal ResolverStrategy ResolverStrategy { get; private set; } = ResolverStrategy.FindInParent;
    internal object? ParentInstance { get; private set; }
    internal Type? ViewModelType { get; private set; }
    internal bool DisposeAfter { get; private set; }
    internal bool ConstrainWindow { get; private set; }

    public NavigationTargetConfiguration FromParent(object parentInstance)
    {
        ParentInstance = parentInstance;
        return this;
    }

    public NavigationTargetConfiguration UseName(string name)
    {
        Name = name;
        return this;
    }

    public NavigationTargetConfiguration ForViewModel<T>()
    {
        ViewModelType = typeof(T);
        return this;
    }

    /// <summary>
    /// Only switches the flag on; nothing here turns it back off.
    /// </summary>
    public NavigationTargetConfiguration Unload()
    {
        DisposeAfter = true;
        return this;
    }

    public NavigationTargetConfiguration UseResolver(ResolverStrategy strategy)
    {
        ResolverStrategy = strategy;
        return this;
    }

    public NavigationTargetConfiguration Constrain()
    {
        ConstrainWindow = true;
        return this;
    }
}

public static class NavigationTargetConfigurationExtensions
{
    /// <summary>
    /// Restates the initial FindInParent, so it matters only to undo an earlier resolver choice.
    /// </summary>
    public static NavigationTargetConfiguration ResolveExistingChildInstance(this NavigationTargetConfiguration configuration)
    {
        return configuration.UseResolver(ResolverStrategy.FindInParent);
    }

    public static NavigationTargetConfiguration ResolveNewInstance(this NavigationTargetConfiguration configuration)
    {
        return configuration.UseResolver(ResolverStrategy.ResolveInstance);
    }
}
