/*
 * Holds the nullability flags the compiler emits for a type reference, one byte per component of
 * the type. Because the class is Conditional, usages written in source are kept only when
 * COMPILING_APPLICATION is defined.
 */
#pragma warning disable
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace System.Runtime.CompilerServices
{
    [Conditional("COMPILING_APPLICATION")]
    [AttributeUsage(
           AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
           AllowMultiple = false,
           Inherited = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// Wraps the single flag in a one-element array, so NullableFlags is always an array.
        /// </summary>
        public NullableAttribute(byte flagByte)
        {
            NullableFlags = new byte[] { flagByte };
        }

        public NullableAttribute(byte[] flagBytes)
        {
            NullableFlags = flagBytes;
        }
    }
}
