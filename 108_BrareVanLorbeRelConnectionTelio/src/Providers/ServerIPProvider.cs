/*
 * Reads the Endpoint entry from a VPN configuration text and turns it into an IPEndPoint. Any
 * parsing failure is logged and reported as null rather than thrown, so callers must handle a
 * missing endpoint.
 */
namespace BrareVan.LorbeRel.Connection.Telio.Providers;

using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Net;
using BrareVan.Liberation.OS.IniConfig;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using global::LorbeRel.Shared;

public class ServerIpProvider : IServerIpProvider
{
    private readonly ILogger<ServerIpProvider> _logger;

    public ServerIpProvider(ILogger<ServerIpProvider> logger)
    {
        _logger = logger;
    }

    public System.Net.IPEndPoint? GetServerIPEndPoint(string vpnConfig)
    {
        try
        {
            string? endpointLine = IniConfigParser.Parse(vpnConfig).Endpoint();

            if (!endpointLine.IsNullOrWhiteSpace())
            {
                return ParseIPEndpoint(endpointLine);
            }

            _logger.LogError("Failed to get Endpoint information, because endpointLine is null");
            return null;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to get Endpoint information");
        }

        return null;
    }

    private static IPEndPoint ParseIPEndpoint(string ipEndPoint)
    {
        var lastIndex = ipEndPoint.LastIndexOf(':');
        return new IPEndPoint(
            IPAddress.Parse(ipEndPoint.AsSpan(0, lastIndex)),
            int.Parse(ipEndPoint.AsSpan(lastIndex + 1), NumberStyles.Integer));
    }
}
