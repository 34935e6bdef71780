using System.Net;
using System.Net.Sockets;
using System.Text;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Configuration;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Extensions;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.ManagementStream;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;
using BrareVan.LorbeRel.Shared.TestDouble.Logger;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Tests;

public class OpenVpnProviderTests
{
    [Test]
    public async Task Provider_follows_management_states_and_fails_on_fatal_line()
    {
        var logger = new TestLogger<OpenVpnConnectionProvider>();
        var services = new ServiceCollection().AddLogging();
        services.AddOpenVpn(new ConfigurationManager());
        services.Configure<BasicAuthOptions>(o => { o.Username = "user"; o.Password = "pass word1"; });
        services.AddScoped<IOpenVpnProcessHarness, FakeOpenVpnManagement>();
        services.AddScoped(_ => (OpenVpnProviderConfiguration)new OpenVpnProviderConfigurationBuilder().Build());
        services.AddSingleton<ILogger<OpenVpnConnectionProvider>>(logger);
        await using var scope = services.BuildServiceProvider().CreateAsyncScope();
        var provider = scope.ServiceProvider.GetRequiredKeyedService<IConnectionProvider>(typeof(OpenVpnProviderConfiguration));
        var harness = (FakeOpenVpnManagement)scope.ServiceProvider.GetRequiredService<IOpenVpnProcessHarness>();

        provider.Start();

        await WaitFor(() => provider.State == ProviderState.Connected);
        Assert.That(((OpenVpnConnectionProvider)provider).AssignedIp?.IpV4, Is.EqualTo(IPAddress.Parse("10.8.0.2")));
        Assert.That(harness.Received, Does.Contain("username 'Auth' user").And.Contain("password 'Auth' \"pass\\ word1\""));

        await harness.Send(">FATAL:All TAP-Windows adapters on this system are currently in use.");
        await WaitFor(() => provider.State == ProviderState.Failed);
        Assert.That(logger.Entries.Any(e => e.Message.Contains(nameof(OpenVpnErrorType.TapAdapterInUserError))));
    }

    [Test]
    public async Task Management_line_split_across_reads_is_read_whole()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var client = new TcpManagementClient();
        await client.Connect((IPEndPoint)listener.LocalEndpoint);
        using var server = await listener.AcceptTcpClientAsync();
        listener.Stop();
        var stream = server.GetStream();

        await stream.WriteAsync(Encoding.ASCII.GetBytes(">STATE:1,CONNEC"));
        var first = client.ReadLine(CancellationToken.None);
        await Task.Delay(100);
        await stream.WriteAsync(Encoding.ASCII.GetBytes($"TED,SUCCESS{Environment.NewLine}>HOLD:0{Environment.NewLine}"));

        Assert.That(new[] { await first, await client.ReadLine(CancellationToken.None) }, Is.EqualTo(new[] { ">STATE:1,CONNECTED,SUCCESS", ">HOLD:0" }));
        client.Disconnect();
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++)
        {
            await Task.Delay(50);
        }

        Assert.That(condition());
    }

    private sealed class FakeOpenVpnManagement : IOpenVpnProcessHarness
    {
        private static readonly Dictionary<string, string> Replies = new()
        {
            ["echo on"] = "SUCCESS: real-time echo notification set to ON",
            ["state on"] = "SUCCESS: real-time state notification set to ON",
            ["bytecount 1"] = "SUCCESS: bytecount interval changed",
            ["log on"] = "SUCCESS: real-time log notification set to ON",
            ["hold release"] = ">PASSWORD:Need 'Auth' username/password",
            ["username 'Auth' user"] = "SUCCESS: 'Auth' username entered, but not yet verified",
        };

        private NetworkStream? _stream;

        public List<string> Received { get; } = [];

        public Task StartNewProcess(IPEndPoint managementEndpoint, string managementPassword, string configPath, string[] dnsHosts)
        {
            var listener = new TcpListener(managementEndpoint);
            listener.Start();
            _ = Task.Run(async () =>
            {
                using var client = await listener.AcceptTcpClientAsync();
                listener.Stop();
                _stream = client.GetStream();
                using var reader = new StreamReader(_stream);
                await Send("ENTER PASSWORD:");
                while (await reader.ReadLineAsync() is { } line)
                {
                    Received.Add(line);
                    if (line == managementPassword) await Send("SUCCESS: password is correct\n>HOLD:Waiting for hold release:0");
                    else if (Replies.TryGetValue(line, out var reply)) await Send(reply);
                    else if (line.StartsWith("password 'Auth'"))
                        await Send(">STATE:1,CONNECTING,,,,,,\n>STATE:2,ASSIGN_IP,,10.8.0.2,,,,\n>STATE:3,CONNECTED,SUCCESS,10.8.0.2,203.0.113.1,1194,,");
                }
            });
            return Task.CompletedTask;
        }

        public Task Send(string lines) => _stream!.WriteAsync(Encoding.ASCII.GetBytes(lines + "\n")).AsTask();

        public void ShutdownCurrentProcess() => _stream?.Close();

        public void WaitForCurrentProcessToExit() { }

        public bool WaitForProcessToExit(System.Diagnostics.Process process) => true;
    }
}
