/*
 * Puts a cache in front of the file-backed template under a flag-derived key. Update gives the
 * update timer a way to refresh the stored file.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Utilities;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;

internal sealed class FileBackedCachedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly Cache _cache;
    private readonly string _key;
    private readonly FileBackedOpenVpnConfigTemplate _persistedTemplate;

    public FileBackedCachedOpenVpnConfigTemplate(Cache cache, string cacheKey,
        FileBackedOpenVpnConfigTemplate template)
    {
        _cache = cache;
        _persistedTemplate = template;
        _key = cacheKey;
    }

    public async Task Update()
    {
        await _persistedTemplate.Write();
        // Invalidate runs only after Write succeeds; if Write throws, the cache key is left as it
        // was.
        _cache.Invalidate(_key);
    }

    public async Task<string> Read()
    {
        // The loader returns the stored file and downloads only when that file is missing, so a
        // read can still reach the network.
        return await _cache.Fetch(_key, _persistedTemplate.Read);
    }
}
