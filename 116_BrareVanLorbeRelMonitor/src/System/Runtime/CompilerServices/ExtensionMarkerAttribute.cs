/*
 * A sealed internal attribute holding a read-only Name set by its primary constructor. It can be
 * applied once to a class, struct, enum, interface, delegate, method, property, field or event,
 * and is not inherited.
 */
using System;

#nullable enable

namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method
    | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface
    | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
internal sealed class ExtensionMarkerAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}
