/*
 * Keeps the disk-backed template in memory under a key supplied by the caller, and lets the update
 * timer refresh both the file and the cached entry.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Common;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates
{
    internal sealed class FileBackedCachedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
    {
        private readonly Cache _cache;
        private readonly string _key;
        private readonly FileBackedOpenVpnConfigTemplate _persistedTemplate;

        public FileBackedCachedOpenVpnConfigTemplate(
            Cache cache,
            string cacheKey,
            FileBackedOpenVpnConfigTemplate template)
        {
            _cache = cache;
            _persistedTemplate = template;
            _key = cacheKey;
        }

        public async Task Update()
        {
            // The file is rewritten from a fresh download before the cache entry is dropped, so
            // the next Read loads the new file. If Write throws, the old entry stays.
            await _persistedTemplate.Write();

            _cache.Invalidate(_key);
        }

        public async Task<string> Read()
        {
            return await _cache.Fetch(
                _key,
                () => _persistedTemplate.Read());
        }
    }
}
