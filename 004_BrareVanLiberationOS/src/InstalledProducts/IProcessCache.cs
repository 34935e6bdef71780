/*
 * Contract for a time-expiring cache that answers, per process id and name, whether a process is
 * supported.
 */
using System;

namespace BrareVan.Liberation.OS.InstalledProducts;

public interface IProcessCache
{
    void AddSupportedProduct(string productName);
    bool IsProcessSupported(int pid, string processName);
    void DropOldEntries(int secondsExpired, DateTime utcNow);
    string GetCacheContentsLog();
}
