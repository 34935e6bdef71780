/*
 * Marks a module with the version of the ref safety rules its code was compiled under. At most one
 * may appear per module, and source usages are dropped unless COMPILING_APPLICATION is defined.
 */
using System;
using System.Diagnostics;

namespace System.Runtime.CompilerServices
{
    [Conditional("COMPILING_APPLICATION")]
    [AttributeUsage(
           AttributeTargets.Module,
           AllowMultiple = false,
           Inherited = false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
