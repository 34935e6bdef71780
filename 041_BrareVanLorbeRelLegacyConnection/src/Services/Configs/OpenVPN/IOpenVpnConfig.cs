/*
 * Contract for asynchronously reading an OpenVPN configuration as a string.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN
{
    internal interface IOpenVpnConfig
    {
        Task<string> Read();
    }
}
