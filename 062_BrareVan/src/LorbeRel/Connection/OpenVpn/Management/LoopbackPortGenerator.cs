/*
 * Finds a TCP port number on the IPv4 loopback address by binding a socket to port 0, which lets
 * the operating system pick a free port, and then reading that port back. The socket is disposed
 * on return.
 */
using System;
using System.Net;
using System.Net.Sockets;

using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.OpenVpn.Management;

internal static class LoopbackPortGenerator
{
    private static readonly IPEndPoint _defaultLoopbackEndpoint = new(IPAddress.Loopback, port: 0);
    private static readonly Random _random = new();

    public static int Generate(ILogger logger)
    {
        using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        try
        {
            socket.Bind(_defaultLoopbackEndpoint);
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Failed to generate an open port:");
        }

        // If the bind failed, LocalEndPoint is null, so the ?? switches to the random fallback.
        return ((socket.LocalEndPoint as IPEndPoint)?.Port) ?? GenerateFallback(logger);
    }

    private static int GenerateFallback(ILogger logger)
    {
        logger.LogInformation("Generating port using RNG");
        // The upper bound is exclusive, so results range from 54000 to 54998.
        return _random.Next(54000, 54999);
    }
}
