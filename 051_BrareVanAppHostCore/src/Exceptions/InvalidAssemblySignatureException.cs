using System.Reflection;

namespace BrareVan.AppHost.Core.Exceptions;

/// <summary>
/// Carried as the inner exception of the FileLoadException that refuses the assembly.
/// </summary>
internal class InvalidAssemblySignatureException(AssemblyName assemblyName)
    : Exception($"Assembly `{assemblyName.FullName}` is not signed by a trusted certificate.")
{
    public AssemblyName AssemblyName { get; } = assemblyName;
}
