/*
 * Local declaration of the marker attribute that Roslyn uses to flag embedded types.
 */
#pragma warning disable
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
}
