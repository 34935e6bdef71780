using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Abstract.IO;
using BrareVan.AppHost.Core.Abstract.Native;
using BrareVan.AppHost.Core.Configuration;
using BrareVan.AppHost.Core.Exceptions;

namespace BrareVan.AppHost.Core;

/// <summary>
/// Finds the version folder under the root, makes it the working and DLL directory, and opens the
/// load context whose assemblies come through the signature-checking resolver.
/// </summary>
internal abstract class BaseHost(
    Func<AssemblyLocatorOptions, IAssemblyLocator> assemblyLocatorFactory,
    Func<NativeLibraryLocatorOptions, INativeLibraryLocator> nativeLibraryLocatorFactory,
    Func<AssemblyResolverOptions, IAssemblyResolver> assemblyResolverFactory,
    IVersionLocator versionLocator,
    IIoWrapper ioWrapper,
    IWinApiWrapper winApiWrapper)
{
    private AssemblyLoadContext? _loadContext;
    private AssemblyLoadContext.ContextualReflectionScope? _reflectionScope;

    protected string RootPath => versionLocator.RootPath;

    protected string BasePath { get; private set; } = string.Empty;

    protected string[] ProcessedArguments { get; private set; } = [];

    protected IAssemblyResolver AssemblyResolver { get; private set; } = null!;

    protected void InitializeHost(string[] arguments, string loadContextName, bool isCollectible)
    {
        var version = versionLocator.LocateVersion(arguments, out var processedArguments);
        var basePath = ioWrapper.PathCombine(RootPath, version);
        if (!ioWrapper.PathExists(basePath))
        {
            throw new BasePathNotFoundException($"Base path `{basePath}` does not exist.");
        }

        BasePath = basePath;
        ProcessedArguments = processedArguments;
        ioWrapper.SetWorkingDirectory(basePath);
        winApiWrapper.ResetDllLoadPath(basePath);

        var nativeLibraryLocator = nativeLibraryLocatorFactory(new NativeLibraryLocatorOptions(basePath));
        AssemblyResolver = assemblyResolverFactory(new AssemblyResolverOptions(
            assemblyLocatorFactory(new AssemblyLocatorOptions(basePath)), nativeLibraryLocator));

        _loadContext = new AssemblyLoadContext(loadContextName, isCollectible);
        _loadContext.Resolving += (_, name) => AssemblyResolver.ResolveAssembly(name);
        _loadContext.ResolvingUnmanagedDll += (_, name) =>
            nativeLibraryLocator.FindLibrary(name) is { } path ? NativeLibrary.Load(path) : IntPtr.Zero;
        _reflectionScope = _loadContext.EnterContextualReflection();
    }

    protected static void SetEntryAssembly(Assembly assembly) => Assembly.SetEntryAssembly(assembly);

    protected void DisposeBase()
    {
        _reflectionScope?.Dispose();
        _reflectionScope = null;
        if (_loadContext is { IsCollectible: true })
        {
            _loadContext.Unload();
        }

        _loadContext = null;
    }
}
