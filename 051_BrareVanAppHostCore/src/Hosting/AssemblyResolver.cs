using System.Reflection;
using System.Runtime.Loader;
using Microsoft.Extensions.Logging;
using BrareVan.AppHost.Common.FileSigning;
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Abstract.IO;
using BrareVan.AppHost.Core.Abstract.Signing;
using BrareVan.AppHost.Core.Exceptions;

namespace BrareVan.AppHost.Core.Hosting;

/// <summary>
/// Loads assemblies from the version folder into the host's load context (the current contextual
/// reflection context), only when signed by one of the trusted certificates.
/// </summary>
internal class AssemblyResolver(
    IAssemblyLocator assemblyLocator,
    INativeLibraryLocator nativeLibraryLocator,
    ISignatureValidator signatureValidator,
    CertificateInfo[] trustedCertificates,
    ILogger<AssemblyResolver> logger) : IAssemblyResolver
{
    public Assembly? ResolveAssembly(string assemblyNameString) => ResolveAssembly(new AssemblyName(assemblyNameString));

    public Assembly? ResolveAssembly(AssemblyName assemblyName)
    {
        var path = assemblyLocator.FindAssembly(assemblyName);
        if (!signatureValidator.IsValidSignature(path, trustedCertificates))
        {
            throw new FileLoadException("Assembly signature validation failed.", path, new InvalidAssemblySignatureException(assemblyName));
        }

        logger.LogInformation("Loading `{assemblyName}` from `{path}`.", assemblyName.Name, path);
        var loadContext = AssemblyLoadContext.CurrentContextualReflectionContext ?? AssemblyLoadContext.Default;
        return loadContext.LoadFromAssemblyPath(path);
    }
}
