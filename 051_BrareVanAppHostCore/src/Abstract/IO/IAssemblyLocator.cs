/*
 * Finds an assembly for an AssemblyName, reporting it as a non-nullable string.
 */
using System.Reflection;

namespace BrareVan.AppHost.Core.Abstract.IO;

internal interface IAssemblyLocator
{
    string FindAssembly(AssemblyName assemblyName);
}
