/*
 * Scans an object's methods for StateEventAttribute, turns each into a Func<string, Task> delegate
 * and subscribes it to the registry under every event name the attribute lists. The collected
 * key/delegate pairs are handed, together with the registry, to the returned IDisposable.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Reflection;

namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

/// <summary>
/// Pairs an event key with the delegate subscribed for it.
/// </summary>
internal record struct EventItem(string KeyName, Func<string, Task> MethodDelegate)
{
    public string KeyName { get; set; } = KeyName;
    public Func<string, Task> MethodDelegate { get; set; } = MethodDelegate;
}

public static class EventsStateKeysExtensions
{
    public static IDisposable AutoSubscribe(this IStateRegistry registry, object targetInstance)
    {
        var methodsToRegister = GetEventMethods(targetInstance);
        var typeOfDelegate = typeof(Func<string, Task>);
        var eventsList = new List<EventItem>();

        foreach (var ma in methodsToRegister)
        {
            // For instance methods, pass the target instance
            // For static methods, pass null as target
            RegisterMethodToStateRegistry(registry, targetInstance, ma, typeOfDelegate, eventsList);
        }

        // Every StateEventAttribute carries at least one name, so the list is empty only when the
        // type has no attributed methods, and nothing has been subscribed at that point.
        if (eventsList.Count == 0)
        {
            throw new ArgumentException($"No events found for type: {targetInstance.GetType().Name}");
        }

        return new StateRegistryEventsBag(registry, [.. eventsList]);
    }

    private static void RegisterMethodToStateRegistry(IStateRegistry registry, object targetInstance, MethodWithAttribute methodToSubscribe, Type typeOfDelegate, List<EventItem> eventsList)
    {
        var methodInfo = methodToSubscribe.Method;
        var methodAttribute = methodToSubscribe.Attribute;
        var target = methodInfo.IsStatic ? null : targetInstance;
        // CreateDelegate throws ArgumentException when the method does not match Func<string,
        // Task>, that is a single string parameter returning Task; subscriptions already made for
        // earlier methods remain.
        var delegateRef = (Func<string, Task>)Delegate.CreateDelegate(typeOfDelegate, target, methodInfo);

        // Register method for all values of the attribute
        foreach (var attrValue in methodAttribute.EventNames)
        {
            registry.Subscribe(attrValue, delegateRef);
            eventsList.Add(new(attrValue, delegateRef));
        }
    }

    /// <summary>
    /// Public and non-public, static and instance methods are all considered, and those without the
    /// attribute are filtered out.
    /// </summary>
    private static MethodWithAttribute[] GetEventMethods(object target) =>
    [
        .. target.GetType()
            .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
            .Select(m => (m, attribute: m.GetCustomAttribute<StateEventAttribute>()))
            .Where(ma => ma.attribute != null)
            .Select(ma => new MethodWithAttribute(ma.m, ma.attribute!))
    ];

    private record struct MethodWithAttribute(MethodInfo Method, StateEventAttribute Attribute)
    {
        public MethodInfo Method { get; set; } = Method;
        public StateEventAttribute Attribute { get; set; } = Attribute;
    }
}
