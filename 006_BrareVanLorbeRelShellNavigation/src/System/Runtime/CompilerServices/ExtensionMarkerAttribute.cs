/*
 * Declares ExtensionMarkerAttribute locally: a single-use, non-inherited attribute that carries a
 * name and can be placed on types, members, interfaces and delegates.
 */
#pragma warning disable

namespace System.Runtime.CompilerServices;
[AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum |
    AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
    AttributeTargets.Interface | AttributeTargets.Delegate,
    AllowMultiple = false,
    Inherited = false)]
internal sealed class ExtensionMarkerAttribute : Attribute
{
    /// <summary>
    /// Set only by the constructor, which does not reject null.
    /// </summary>
    public string Name { get; }
    public ExtensionMarkerAttribute(string name) { Name = name; }
}
