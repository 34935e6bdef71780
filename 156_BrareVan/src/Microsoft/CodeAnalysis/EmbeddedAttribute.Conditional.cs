#pragma warning disable
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that a type has been added as an embedded attribute.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Conditional("COMPILING_APPLICATION")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class EmbeddedAttribute : Attribute
    {
        /// <summary>
        /// Because of the Conditional attribute, uses of this attribute are dropped at compile time
        /// unless COMPILING_APPLICATION is defined.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}
