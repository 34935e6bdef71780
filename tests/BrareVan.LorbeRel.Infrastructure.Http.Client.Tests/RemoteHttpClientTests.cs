using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.Http.Client.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.Http.Client.Tests;

// The service endpoint stands in for the service's relay to its processor.
public class RemoteHttpClientTests
{
    private static readonly string Prefix = $"brarevan\\http\\{Guid.NewGuid():N}\\";
    private readonly IKeyStorage _keys = new SecureKeyStorage(new SameUserProcessTrust());
    private readonly CancellationTokenSource _stop = new();

    [OneTimeTearDown]
    public void TearDown() => _stop.Cancel();

    private ServiceProvider Endpoint(string name, string observed) => PipeEndpoint.Create(_keys, Prefix + name, Prefix + observed)
        .AddHttpProcessor()
        .BuildServiceProvider();

    [Test]
    public async Task Request_IsAnsweredByTheService()
    {
        var service = Endpoint("service", "app");
        var app = Endpoint("app", "service");
        service.GetRequiredService<IQueryTarget>().Add<HttpRequestQuery, HttpRequestResult>((q, _) =>
            Task.FromResult(new HttpRequestResult { IsSuccess = true, ErrorType = ErrorType.NoError, Data = $"{q.Method} {q.Subdomain}/{q.ResourceUri}" }));
        await service.GetRequiredService<PipeHost>().Start(_stop.Token);
        await app.GetRequiredService<PipeHost>().Start(_stop.Token);

        var result = await app.GetRequiredService<IHttpRequestClient>().Execute(HttpRequestQuery.CreateGet("v1/x", "api"), CancellationToken.None);

        Assert.That(result.IsSuccess, Is.True);
        Assert.That(result.Data, Is.EqualTo("GET api/v1/x"));
    }

    [Test]
    public async Task NoService_GivesAnUnknownError()
    {
        var result = await Endpoint("lonely", "nobody").GetRequiredService<IHttpRequestClient>().Execute(HttpRequestQuery.CreateGet("v1/x", "api"), CancellationToken.None);

        Assert.That(result.IsSuccess, Is.False);
        Assert.That(result.ErrorType, Is.EqualTo(ErrorType.UnknownError));
    }
}
