/*
 * Stores a wrapped template's content in the shared cache under the full name of the wrapped
 * template's runtime type. Every instance wrapping the same type therefore shares one entry.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Common;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates
{
    internal sealed class CachedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
    {
        private readonly Cache _cache;
        private readonly IOpenVpnConfigTemplate _template;

        public CachedOpenVpnConfigTemplate(Cache cache, IOpenVpnConfigTemplate template)
        {
            _cache = cache;
            _template = template;
        }

        public async Task<string> Read()
        {
            return await _cache.Fetch(_template.GetType().FullName!, () => _template.Read());
        }
    }
}
