/*
 * Assembly resolution by name string or AssemblyName; either overload may return null.
 */
using System.Reflection;

namespace BrareVan.AppHost.Core.Abstract.Hosting;

internal interface IAssemblyResolver
{
    Assembly? ResolveAssembly(string assemblyNameString);

    Assembly? ResolveAssembly(AssemblyName assemblyName);
}
