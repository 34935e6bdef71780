/*
 * Scans the given assemblies once for concrete, closed types whose full name starts with the
 * prefix, and reports the message types they handle through IEventHandler<> or IQueryHandler<,>,
 * as MessageTypePair values taken from the interface's generic arguments and deduplicated so
 * several handlers of one message yield one pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers.Types;

/// <summary>
/// Get IEventHandler and IQueryHandler implementations.
/// </summary>
/// <param name="assemblies">The assemblies to check.</param>
public class TpTypeResolver(IEnumerable<Assembly> assemblies)
{
    private const string NamespacePrefix = "BrareVan";
    private static readonly Type _eventHandlerType = typeof(IEventHandler<>);
    private static readonly Type _queryHandlerType = typeof(IQueryHandler<,>);
    /// <summary>
    /// Built once and fixed by ToArray; GetTypes throws if an assembly's types fail to load, and
    /// skipping open generics keeps the handler wrappers out.
    /// </summary>
    private readonly IEnumerable<Type> _existingMessageTypes = assemblies
        .SelectMany(a => a.GetTypes())
        .Where(t => !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && t.FullName?.StartsWith(NamespacePrefix) == true)
        .ToArray();

    public IEnumerable<MessageTypePair> GetEventTypes()
    {
        return GetImplementedMessageTypes(_eventHandlerType);
    }

    public IEnumerable<MessageTypePair> GetQueryTypes()
    {
        return GetImplementedMessageTypes(_queryHandlerType);
    }

    private IEnumerable<MessageTypePair> GetImplementedMessageTypes(Type messageHandlerType)
    {
        var findings = new HashSet<MessageTypePair>();
        foreach (var existingMessageType in _existingMessageTypes)
        {
            foreach (var itf in existingMessageType.GetInterfaces())
            {
                if (!itf.IsGenericType || itf.GetGenericTypeDefinition() != messageHandlerType)
                {
                    continue;
                }

                Type[] args = itf.GetGenericArguments();
                // Event handlers give [TEvent], leaving ReturnType void; query handlers give
                // [TQuery, TResult].
                findings.Add(new MessageTypePair(args));
            }
        }

        return findings.ToArray();
    }
}
