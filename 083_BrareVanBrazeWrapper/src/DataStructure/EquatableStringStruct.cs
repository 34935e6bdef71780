namespace BrareVan.DataStructure;

/// <summary>
/// Names the pattern of the string-valued structs (a private string, named static instances,
/// ordinal equality); the structs cite it only by name in their documentation.
/// </summary>
internal readonly record struct EquatableStringStruct(string Value);
