/*
 * Defines an internal attribute, allowed once per module, that holds one integer version.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Readonly, so only the constructor assigns it.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version) =>
            Version = version;
    }
}
