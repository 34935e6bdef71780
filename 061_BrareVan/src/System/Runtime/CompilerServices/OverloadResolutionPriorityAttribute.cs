/*
 * Declares the attribute the C# compiler finds by full name to rank overloads; among applicable
 * candidates, the one with higher Priority wins.
 */
namespace System.Runtime.CompilerServices;

using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
internal sealed class OverloadResolutionPriorityAttribute : Attribute
{
    public OverloadResolutionPriorityAttribute(int priority) => Priority = priority;
    public int Priority { get; }
}
