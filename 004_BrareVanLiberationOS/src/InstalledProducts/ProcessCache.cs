/*
 * Decides whether a process belongs to an installed product by checking whether its path starts
 * with a product install folder read from the registry, and remembers each answer per PID. A cache
 * miss rebuilds the product and path lists and then matches. A hit returns the stored answer until
 * DropOldEntries evicts it. ProcessCacheState is the immutable record kept per PID.
 */
namespace BrareVan.Liberation.OS.InstalledProducts;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrareVan.Liberation.OS.WindowsRegistry;

internal class ProcessCacheState
{
    public ProcessCacheState(int pid, string path, bool isValidated, DateTime timeOfAccess)
    {
        Pid = pid;
        Path = path;
        IsValidated = isValidated;
        TimeOfAccess = timeOfAccess;
    }

    public int Pid { get; }

    public string Path { get; }

    public bool IsValidated { get; }

    public DateTime TimeOfAccess { get; }

    public override string ToString() => $"PID:{Pid}, Path:{Path}, IsValidated:{IsValidated}, TimeOfAccess:{TimeOfAccess:u}";
}

public class ProcessCache : IProcessCache
{
    private readonly IProductFolderFromRegistry _productFolderFromRegistry;
    /// <summary>
    /// When true, every refresh replaces the supported-product list with all registry subkeys, so
    /// names added through AddSupportedProduct last only until the next cache miss.
    /// </summary>
    private readonly bool _refreshProductList;

    private readonly List<string> _supportedProducts = new();
    private readonly List<string> _installedPaths = new();
    private readonly Dictionary<int, ProcessCacheState> _cache = new();

    public ProcessCache(IProductFolderFromRegistry productFolderFromRegistry, bool refreshProductList = true)
    {
        _productFolderFromRegistry = productFolderFromRegistry;
        _refreshProductList = refreshProductList;
    }

    public static IProcessCache Build(string installedProductsRegistryKey, string productInstallLocationKey)
    {
        // On other platforms an in-memory registry manager is used instead of the Windows
        // registry.
        IRegistryManager registryManager = OperatingSystem.IsWindows() ? new WindowsRegistryManager() : new InMemoryRegistryManager();
        var productFolderFromRegistry = new ProductFolderFromRegistry(registryManager, installedProductsRegistryKey, productInstallLocationKey);
        var refreshProductList = true;

        return new ProcessCache(productFolderFromRegistry, refreshProductList);
    }

    public void AddSupportedProduct(string productName)
    {
        _supportedProducts.Add(productName);
    }

    private void RefreshPath()
    {
        if (_refreshProductList)
        {
            _supportedProducts.Clear();
            _supportedProducts.AddRange(_productFolderFromRegistry.GetInstalledProducts());
        }
        _installedPaths.Clear();

        foreach (var productName in _supportedProducts)
        {
            var productPath = _productFolderFromRegistry.GetProductInstallPath(productName);
            // Products without a recorded install location are skipped and so can never match.
            if (!string.IsNullOrEmpty(productPath))
            {
                _installedPaths.Add(productPath);
            }
        }
    }

    public bool IsProcessSupported(int pid, string processName)
    {
        // A cached verdict, positive or negative, is returned without touching the registry; a PID
        // later reused by another process keeps the old verdict until its entry expires.
        if (_cache.TryGetValue(pid, out var cachedValue))
        {
            return cachedValue.IsValidated;
        }

        RefreshPath();

        foreach (var installedPath in _installedPaths)
        {
            // Case-sensitive prefix test on the full path; the first matching folder wins.
            if (processName.StartsWith(installedPath))
            {
                _cache[pid] = new ProcessCacheState(pid, processName, true, DateTime.UtcNow);
                return true;
            }
        }

        _cache[pid] = new ProcessCacheState(pid, processName, false, DateTime.UtcNow);
        return false;
    }

    /// <summary>
    /// Entries expire by age since the first check, because hits never update TimeOfAccess. With
    /// secondsExpired = 60, an entry stamped at T is removed once utcNow is T+60s or later.
    /// </summary>
    public void DropOldEntries(int secondsExpired, DateTime utcNow)
    {
        // Keys are collected first because removing from a Dictionary while enumerating it throws.
        var pidsToRemove = new List<int>();

        foreach (var entry in _cache)
        {
            if ((utcNow - entry.Value.TimeOfAccess).TotalSeconds >= secondsExpired)
            {
                pidsToRemove.Add(entry.Key);
            }
        }

        foreach (var pid in pidsToRemove)
        {
            _cache.Remove(pid);
        }
    }

    /// <summary>
    /// Builds a one-line diagnostic of cache entries, supported products and installed paths,
    /// skipping empty groups; it returns "Cache empty" only when all three are empty.
    /// </summary>
    public string GetCacheContentsLog()
    {
        var sb = new StringBuilder();

        if (_cache.Any())
        {
            sb.Append("Cache entries: ");

            foreach (var entry in _cache)
            {
                sb.Append("Key: ").Append(entry.Key.ToString()).Append(",").Append("Value: ").Append(entry.Value).Append("; ");
            }
        }

        if (_supportedProducts.Any())
        {
            sb.Append(" Supported products: ");
            _supportedProducts.ForEach(p => sb.Append($"{p}").Append(';'));
        }

        if (_installedPaths.Any())
        {
            sb.Append(" Installed paths: ");
            _installedPaths.ForEach(p => sb.Append($"{p}").Append(';'));
        }

        return sb.Length == 0 ? "Cache empty" : sb.ToString();
    }
}
