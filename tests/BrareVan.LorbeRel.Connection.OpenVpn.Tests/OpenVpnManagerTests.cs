using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using BrareVan.LorbeRel.Connection.OpenVpn.Management;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Connection.OpenVpn.Tests;

public class OpenVpnManagerTests
{
    [Test]
    public async Task Legacy_manager_connects_reports_errors_and_disconnects()
    {
        var harness = new FakeOpenVpnProcess();
        var manager = new OpenVpnManager(new OpenVpnOptions("openvpn.exe", "127.0.0.1", "svc"), harness, new TcpManagementClient(), NullLogger<OpenVpnManager>.Instance);
        var states = new List<VpnState>();
        var errors = new List<VpnErrorType>();
        manager.StatusChanged += (_, e) => { lock (states) states.Add(e.Status.State); };
        manager.ErrorOccurred += (_, e) => errors.Add(e.ManagerError.ErrorType);

        await manager.Connect(new VpnConnection(Guid.NewGuid(), "client.ovpn", "user", "pass", "openvpn", IPAddress.Loopback), CancellationToken.None);
        for (var i = 0; i < 100 && manager.Status.State != VpnState.Connected; i++) await Task.Delay(50);
        await harness.Writer!.WriteLineAsync(">FATAL:There are no TAP-Windows adapters on this system.");
        for (var i = 0; i < 100 && errors.Count == 0; i++) await Task.Delay(50);
        await manager.Reset();

        Assert.That(states, Is.EqualTo(new[] { VpnState.Connecting, VpnState.Auth, VpnState.AssignIp, VpnState.Connected, VpnState.Disconnecting, VpnState.Disconnected }));
        Assert.That(errors, Is.EqualTo(new[] { VpnErrorType.NoTapAdaptersError }));
        // The fake process reads the manager's commands on its own: the last one, the stop signal, may still be on its way.
        Assert.That(() => harness.Received, Does.Contain("username 'Auth' user").And.Contain("password 'Auth' \"pass\"").And.Contain("signal SIGTERM").After(5000, 50));
    }

    private sealed class FakeOpenVpnProcess : IOpenVpnProcessHarness
    {
        public ConcurrentQueue<string> Received { get; } = new();
        public StreamWriter? Writer { get; private set; }

        public Task Start(OpenVpnOptions options, string configPath, int managementPort)
        {
            var listener = new TcpListener(IPAddress.Parse(options.ManagementHost), managementPort);
            listener.Start();
            _ = Task.Run(async () =>
            {
                using var client = await listener.AcceptTcpClientAsync();
                listener.Stop();
                using var reader = new StreamReader(client.GetStream());
                Writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                await Writer.WriteLineAsync(">HOLD:Waiting for hold release:0");
                while (await reader.ReadLineAsync() is { } line)
                {
                    Received.Enqueue(line);
                    if (line == "hold release") await Writer.WriteLineAsync(">PASSWORD:Need 'Auth' username/password");
                    if (line.StartsWith("password")) await Writer.WriteLineAsync(">STATE:1,AUTH,,,\n>STATE:2,ASSIGN_IP,,10.8.0.2,\n>STATE:3,CONNECTED,SUCCESS,10.8.0.2,203.0.113.1");
                }
            });
            return Task.CompletedTask;
        }

        public void Stop() { }
    }
}
