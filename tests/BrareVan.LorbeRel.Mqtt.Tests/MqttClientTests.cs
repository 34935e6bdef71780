using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Mqtt.Extensions;
using Microsoft.Extensions.DependencyInjection;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace BrareVan.LorbeRel.Mqtt.Tests;

public class MqttClientTests
{
    private static readonly X509Certificate2 BrokerCertificate = CreateCertificate();
    private MqttServer _broker = null!;
    private int _port;

    [SetUp]
    public async Task StartBroker()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var options = new MqttServerOptionsBuilder().WithoutDefaultEndpoint().WithEncryptedEndpoint()
            .WithEncryptedEndpointBoundIPAddress(IPAddress.Loopback).WithEncryptedEndpointPort(_port)
            .WithEncryptionCertificate(BrokerCertificate).Build();
        _broker = new MqttServerFactory().CreateMqttServer(options);
        _broker.ValidatingConnectionAsync += e =>
        {
            if (e.Password != "secret") e.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
            return Task.CompletedTask;
        };
        await _broker.StartAsync();
    }

    [TearDown]
    public async Task StopBroker()
    {
        await _broker.StopAsync();
        _broker.Dispose();
    }

    [Test]
    public async Task Connects_Subscribes_Publishes_And_Receives()
    {
        await using var provider = Services();
        var client = provider.GetRequiredService<IMqttClient>();
        var received = new TaskCompletionSource<MqttMessage>();
        client.MessageReceived += (_, message) => received.TrySetResult(message);

        Assert.That(await client.Connect(Parameters("secret")), Is.EqualTo(MqttResponseCode.Success));
        await client.Subscribe();
        await client.Publish("devices/user-1", new { Alert = "breach" });

        var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.That(message, Is.EqualTo(new MqttMessage("devices/user-1", "{\"Alert\":\"breach\"}")));
    }

    [Test]
    public async Task Connect_WithRejectedCredentials_IsNotConnected()
    {
        await using var provider = Services();
        var client = provider.GetRequiredService<IMqttClient>();

        Assert.That(await client.Connect(Parameters("wrong")), Is.Not.EqualTo(MqttResponseCode.Success));
        Assert.That(client.IsConnected, Is.False);
    }

    [Test]
    public async Task Connect_WithRejectedCredentials_RunsTheReconnectionHandler_WhichConnectsWithNewOnes()
    {
        var attempts = 0;
        _broker.ValidatingConnectionAsync += _ => { Interlocked.Increment(ref attempts); return Task.CompletedTask; };
        await using var provider = Services();
        var client = provider.GetRequiredService<IMqttClient>();
        var refreshed = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
        client.SetReconnectionHandler(async () =>
        {
            refreshed.TrySetResult(attempts);
            await client.Connect(Parameters("secret"));
        });

        Assert.That(await client.Connect(Parameters("wrong")), Is.EqualTo(MqttResponseCode.NotAuthorized));

        // The rejected attempt itself leads to the handler; the old credentials are not tried again.
        Assert.That(await refreshed.Task.WaitAsync(TimeSpan.FromSeconds(20)), Is.EqualTo(1));
        Assert.That(() => client.IsConnected, Is.True.After(10000, 100));
    }

    private MqttConnectionParameters Parameters(string password) => new()
    {
        Endpoint = new Uri($"mqtts://127.0.0.1:{_port}"), UserName = "user-1", Password = password, AppUserId = "app-1",
    };

    private static ServiceProvider Services() => new ServiceCollection()
        .AddLogging()
        .AddMqtt()
        .ConfigureMqttCertificateValidation<BrokerCertificateValidator>()
        .AddSingleton<IMqttSubscriptionTagProvider, DeviceTags>()
        .BuildServiceProvider();

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }

    private sealed class BrokerCertificateValidator : IMqttCertificateValidator
    {
        public bool IsValid(X509Chain chain, SslPolicyErrors sslPolicyErrors, string host) =>
            chain.ChainElements[0].Certificate.Thumbprint == BrokerCertificate.Thumbprint;
    }

    private sealed class DeviceTags : IMqttSubscriptionTagProvider
    {
        public Task<string[]> GetTagsToSubscribe() => Task.FromResult(new[] { "devices/user-1" });
    }
}
