using System.Net;
using System.Text;
using BrareVan.HelpDesk.Contracts;
using BrareVan.HelpDesk.Contracts.Errors;
using BrareVan.HelpDesk.Zendesk;

namespace BrareVan.HelpDesk.Tests;

public class HelpDeskClientTests
{
    private sealed class FakeZendesk(HttpStatusCode status) : HttpMessageHandler
    {
        public List<(HttpMethod Method, string Path, string Body)> Requests { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(ct);
            Requests.Add((request.Method, request.RequestUri!.PathAndQuery, body));
            var json = request.RequestUri.AbsolutePath.EndsWith("uploads.json")
                ? """{"upload":{"token":"tok1"}}"""
                : """{"request":{"id":42,"status":"open"}}""";
            return new HttpResponseMessage(status) { Content = new StringContent(json) };
        }
    }

    private static (HelpDeskClient, FakeZendesk) Create(HttpStatusCode status = HttpStatusCode.OK)
    {
        var handler = new FakeZendesk(status);
        var http = new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1/") };
        return (new HelpDeskClient(new ZendeskApi(http)), handler);
    }

    [Test]
    public async Task SendTicket_UploadsAttachment_CreatesTicketWithToken_ThenAddsTags()
    {
        var (client, zendesk) = Create();
        var request = new TicketRequest("Subj", "Msg", "Ann", "ann@example.org");
        request.Attachments.Add(new Attachment("log a.txt", new MemoryStream(Encoding.UTF8.GetBytes("log"))));
        request.Tags.Add("diag");

        var id = await client.SendTicket(request);

        Assert.That(id, Is.EqualTo(42));
        Assert.That(zendesk.Requests.Select(r => r.Path), Is.EqualTo(new[]
        {
            "/api/v2/uploads.json?filename=log%20a.txt", "/api/v2/requests.json", "/api/v2/tickets/42/tags.json",
        }));
        Assert.That(zendesk.Requests[0].Body, Is.EqualTo("log"));
        Assert.That(zendesk.Requests[1].Body, Is.EqualTo(
            """{"request":{"requester":{"name":"Ann","email":"ann@example.org"},"subject":"Subj","ticket_form_id":37696557452561,"comment":{"body":"Msg","uploads":["tok1"]}}}"""));
        Assert.That(zendesk.Requests[2].Method, Is.EqualTo(HttpMethod.Put));
        Assert.That(zendesk.Requests[2].Body, Is.EqualTo("""{"tags":["diag"]}"""));
    }

    [Test]
    public void SendTicket_FailsOnMissingFieldBeforeAnyCall_AndWrapsHttpErrors()
    {
        var (client, zendesk) = Create(HttpStatusCode.InternalServerError);

        Assert.ThrowsAsync<HelpDeskFailedException>(() => client.SendTicket(new TicketRequest("", "Msg", "Ann", "a@b")));
        Assert.That(zendesk.Requests, Is.Empty);

        var ex = Assert.ThrowsAsync<HelpDeskFailedException>(() => client.SendTicket(new TicketRequest("S", "M", "Ann", "a@b")));
        Assert.That(ex!.InnerException, Is.InstanceOf<HttpRequestException>());
        Assert.That(zendesk.Requests, Has.Count.EqualTo(1));
    }
}
