namespace BrareVan.AppHost.Core.Configuration;

/// <summary>
/// The version folder where managed assemblies are searched.
/// </summary>
internal readonly record struct AssemblyLocatorOptions(string BasePath);
