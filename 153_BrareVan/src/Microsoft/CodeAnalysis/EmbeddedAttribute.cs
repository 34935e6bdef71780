namespace Microsoft.CodeAnalysis;

#pragma warning disable CS1591
#pragma warning disable S3903

/// <summary>
/// Indicates that the specified symbol was brought into the compilation from an embedded .netmodule.
/// </summary>
internal sealed class EmbeddedAttribute : System.Attribute
{
}

#pragma warning restore CS1591
#pragma warning restore S3903
