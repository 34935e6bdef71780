/*
 * Declares two internal attributes for this assembly: ExtensionMarkerAttribute stores a name given
 * to its constructor, and EmbeddedAttribute carries no members.
 */
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// It may be applied once per target, is not inherited, and Name can only be set through the
    /// constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class ExtensionMarkerAttribute: Attribute
    {
        public string Name { get; }

        public ExtensionMarkerAttribute(string name) => Name = name;
    }
}

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute;
}
