using BrareVan.Infrastructure.Logging.Extensions;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.UI.Localization;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using System.Linq;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.ValsaLia;

/// <summary>
/// Validates that a request carries usable ValsaLia credentials before any key is read.
/// </summary>
internal class VpnCredentialsProvider
{
    private readonly ILogger<VpnCredentialsProvider> _logger;

    public VpnCredentialsProvider(ILogger<VpnCredentialsProvider> logger)
    {
        _logger = logger;
    }

    public VpnCredentials GetVpnCredentials(ConnectionRequest connection)
    {
        if (connection is null)
        {
            throw new LorbeRelCoreException(Translations.VpnConnectionNull);
        }

        // Non-ValsaLia requests are rejected even if they hold ValsaLia credentials.
        if (connection.VpnProtocol != Contracts.Enums.VpnProtocol.ValsaLia)
        {
            throw new LorbeRelCoreException($"{Translations.VpnConnectionNotValsalia} {connection.VpnProtocol}");
        }

        // With several ValsaLia entries the first wins; a null list yields null and the error
        // below.
        var credentialsForValsalia = connection.VpnCredentials
            ?.FirstOrDefault(x => x.Protocol == VpnProtocol.ValsaLia);

        if (credentialsForValsalia is null)
        {
            throw new LorbeRelCoreException(Translations.FailedToGetValsaLiaConfiguration);
        }

        // A missing private key is thrown without a log report, unlike the missing public key
        // below.
        if (!credentialsForValsalia.Metadata.ContainsKey("private_key"))
        {
            throw new LorbeRelCoreException(Translations.FailedToGetValsaLiaUserConfiguration);
        }

        if (!credentialsForValsalia.Metadata.ContainsKey("public_key"))
        {
            // Carries the server id so a missing server key can be traced to a specific server.
            var e = new LorbeRelCoreException(
                Translations.FailedToGetValsaLiaServerConfiguration) { Data = { ["ServerId"] = connection.ServerId } };

            _logger.LogErrorReport(e, $"{Translations.FailedToGetValsaLiaServerConfiguration}: {connection.ServerId}");
            throw e;
        }

        return credentialsForValsalia;
    }
}
