/*
 * Wraps another template and sends its reads through Cache.Fetch.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Utilities;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;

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
        // The key is the full name of the wrapped template's runtime type, and the wrapped Read
        // method is passed as the loader.
        return await _cache.Fetch(_template.GetType().FullName!, _template.Read);
    }
}
