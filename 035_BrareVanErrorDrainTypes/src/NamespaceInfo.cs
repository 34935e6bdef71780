namespace BrareVan.ErrorDrain.Types;

/// <param name="Name">Namespace string</param>
public record struct NamespaceInfo(string Name);
