using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN
{
    internal interface IOpenVpnConfigFlagProvider
    {
        /// <summary>
        /// Gets OpenVPN configuration flags required for a vpn connection.
        /// </summary>
        /// <param name="connection">Connection settings that define might affect OpenVPN config flags.</param>
        /// <param name="protocol">OpenVPN protocol.</param>
        /// <returns>Vpn protocol's configuration flags.</returns>
        Task<OpenVpnConfigFlags> Resolve(ConnectionRequest connection, VpnProtocol protocol);
    }
}
