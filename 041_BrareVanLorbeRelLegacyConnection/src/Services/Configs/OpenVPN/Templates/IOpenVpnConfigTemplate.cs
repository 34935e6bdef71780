/*
 * Contract for asynchronously reading an OpenVPN config template as a string.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates
{
    internal interface IOpenVpnConfigTemplate
    {
        Task<string> Read();
    }
}
