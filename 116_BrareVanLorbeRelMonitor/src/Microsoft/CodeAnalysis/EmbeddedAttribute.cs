/*
 * A sealed internal attribute with no members in the Microsoft.CodeAnalysis namespace, usable only
 * as a marker.
 */
#nullable enable

namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : global::System.Attribute;
