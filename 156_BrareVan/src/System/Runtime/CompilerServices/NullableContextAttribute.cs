/*
 * Records a default nullability flag for a type, method or delegate, letting members inside it
 * omit their own NullableAttribute when they match that default. Source usages are kept only when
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
           AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate,
           AllowMultiple = false,
           Inherited = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte flag)
        {
            Flag = flag;
        }
    }
}
