using System.Net;
using System.Net.Sockets;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Infrastructure.Http.Tests;

public class RetryRulesTests
{
    private static readonly RetryPolicy Policy = new(new RetryRuleProvider(), NullLogger<RetryPolicy>.Instance);

    private static Task<bool> MayRetry(Action<HttpRequestCommand> fail, int attempt = 1)
    {
        var command = HttpRequestCommandFactory.CreateUnauthorized("v1/x", HttpMethod.Get);
        command.RetrySettings = RetrySettings.Default with { Delay = TimeSpan.Zero };
        fail(command);
        return Policy.WaitForRetryPermission(new RetryContext(command, attempt), CancellationToken.None);
    }

    private static Action<HttpRequestCommand> Status(HttpStatusCode code) => c => c.SetResponse(new HttpResponseMessage(code));

    [Test]
    public async Task BusyServerAndNetworkDown_AreRetriedWithinTheLimit()
    {
        Assert.That(await MayRetry(Status(HttpStatusCode.ServiceUnavailable)), Is.True);
        Assert.That(await MayRetry(Status(HttpStatusCode.TooManyRequests), attempt: 2), Is.True);
        Assert.That(await MayRetry(c => c.SetError(ErrorType.ConnectionError, new SocketException((int)SocketError.NetworkDown))), Is.True);
        Assert.That(await MayRetry(Status(HttpStatusCode.ServiceUnavailable), attempt: 3), Is.False);
    }

    [Test]
    public async Task OtherFailures_AreNotRetried()
    {
        Assert.That(await MayRetry(Status(HttpStatusCode.NotFound)), Is.False);
        Assert.That(await MayRetry(c => c.SetError(ErrorType.ConnectionError, new SocketException((int)SocketError.ConnectionRefused))), Is.False);
        Assert.That(await MayRetry(c => c.SetError(ErrorType.RequestException, new HttpRequestException())), Is.False);
    }
}
