/*
 * Declares the marker attribute that the C# compiler recognizes by its full name; types carrying
 * it stay hidden from other assemblies compiling against this one.
 */
namespace Microsoft.CodeAnalysis
{
  [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate)]
  internal sealed class EmbeddedAttribute : System.Attribute
  {
  }
}
