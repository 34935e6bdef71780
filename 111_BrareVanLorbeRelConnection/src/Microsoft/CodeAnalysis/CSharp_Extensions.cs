/*
 * Declares attribute classes that mark metadata: an embedded marker, nullability annotations on
 * types and members, a nullable context default, and the module's ref-safety rules version. Each
 * attribute that carries data stores its constructor argument in a single property.
 */
namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : System.Attribute
    {
        public EmbeddedAttribute() { }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// A single byte is wrapped in a one-element array, so both constructors leave
        /// NullableFlags as an array.
        /// </summary>
        public NullableAttribute(byte c) => NullableFlags = new[] { c };
        public NullableAttribute(byte[] c) => NullableFlags = c;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface
        | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    sealed partial class NullableContextAttribute : Attribute
    {
        public NullableContextAttribute(byte c) => Flag = c;
    }

    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed partial class RefSafetyRulesAttribute : Attribute
    {
        public RefSafetyRulesAttribute(int c) => Version = c;
    }
}
