/*
 * Reads the Endpoint entry from a VPN configuration in INI form and turns it into an IPEndPoint.
 * GetServerIPEndPoint does the lookup and returns null, after logging, when the entry is blank or
 * any step throws; ParseIPEndpoint splits the value into address and port.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.IniConfig;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using LorbeRel.Shared;
using System;
using System.Globalization;
using System.Net;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Providers;
public class ServerIpProvider : IServerIpProvider
{
    private readonly ILogger _logger;

    public ServerIpProvider(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger<ServerIpProvider>();
    }

    public IPEndPoint? GetServerIPEndPoint(string vpnConfig)
    {
        try
        {
            var config = IniConfigParser.Parse(vpnConfig);
            var endpointLine = config.Endpoint();
            if (endpointLine.IsNullOrWhiteSpace() == false)
            {
                return ParseIPEndpoint(endpointLine);
            }

            _logger.LogError("Failed to get Endpoint information, because endpointLine is null");
            return null;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to get Endpoint information. ");
            return null;
        }
    }

    private static IPEndPoint ParseIPEndpoint(string ipEndPoint)
    {
        var lastColon = ipEndPoint.LastIndexOf(':');
        return new IPEndPoint(IPAddress.Parse(ipEndPoint.AsSpan(0, lastColon)), int.Parse(ipEndPoint.AsSpan(lastColon + 1), NumberStyles.Integer));
    }
}
