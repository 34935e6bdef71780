using System.Linq;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Connection.Services.Configs.ValsaLia;

/// <summary>
/// Returns the ValsaLia credentials from a request after checking that both key entries are
/// present.
/// </summary>
internal class VpnCredentialsProvider
{
    private readonly ICrashReporting _crashReporting;

    public VpnCredentialsProvider(
        ICrashReporting crashReporting)
    {
        _crashReporting = crashReporting;
    }
    public VpnCredentials GetVpnCredentials(ConnectionRequest connection)
    {
        if (connection == null)
        {
            throw new LorbeRelCoreException(Translations.VpnConnectionNull);
        }

        // Only ValsaLia requests are accepted, because the key entries read below exist only on
        // ValsaLia credentials.
        if (connection.VpnProtocol != Contracts.Enums.VpnProtocol.ValsaLia)
        {
            throw new LorbeRelCoreException($"{Translations.VpnConnectionNotValsalia} {connection.VpnProtocol}");
        }

        // A null credentials list is handled the same way as one that has no ValsaLia entry.
        var vpnCredentials = connection.VpnCredentials?
            .FirstOrDefault(x => x.Protocol == VpnProtocol.ValsaLia);

        if (vpnCredentials == null)
        {
            throw new LorbeRelCoreException(Translations.FailedToGetValsaLiaConfiguration);
        }

        if (!vpnCredentials.Metadata.ContainsKey("private_key"))
        {
            throw new LorbeRelCoreException(Translations.FailedToGetValsaLiaUserConfiguration);
        }

        // Only a missing public key is sent to crash reporting, together with the server id. The
        // report call is not awaited before the throw.
        if (!vpnCredentials.Metadata.ContainsKey("public_key"))
        {
            var exception = new LorbeRelCoreException(Translations.FailedToGetValsaLiaServerConfiguration, connection.ServerId);
            _crashReporting.SendException(exception, true, true);
            throw exception;
        }

        return vpnCredentials;
    }
}
