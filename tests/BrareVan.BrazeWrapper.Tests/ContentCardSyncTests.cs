using System.Net;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using BrareVan.BrazeWrapper.Http;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.Sdk.Configuration;
using BrareVan.BrazeWrapper.Sdk.Internal.ContentCards;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.BrazeWrapper.Sdk.Models.InAppMessages.Elements;
using BrareVan.BrazeWrapper.ServiceCollection;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.BrazeWrapper.Tests;

public class ContentCardSyncTests
{
    // Local stand-in for the marketing server: answers from the request it is sent.
    private sealed class StandInServer : HttpMessageHandler, IHttpClient
    {
        public readonly List<string> Paths = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            var path = request.RequestUri!.AbsolutePath;
            Paths.Add(path);
            var body = JsonNode.Parse(await request.Content!.ReadAsStringAsync(ct))!;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            object answer = path.EndsWith("content_cards/sync")
                ? new
                {
                    cards = new object[]
                    {
                        new { id = "c1", tp = "short_news", tt = "Hi " + body["user_id"], ds = "News", ca = now, ea = now + 3600, p = true },
                        new { id = "c2", tp = "short_news", tt = "Gone", ds = "", ca = now, ea = now + 3600, r = true },
                        new { id = "c3", tp = "short_news", tt = "Old", ds = "", ca = now, ea = now - 60 },
                    },
                    last_full_sync_at = now,
                    last_card_updated_at = now,
                }
                : new { triggers = Array.Empty<object>() };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(JsonSerializer.Serialize(answer), Encoding.UTF8, "application/json") };
        }

        public Task<HttpResponseMessage> SendAsync(PreparedHttpRequest request, CancellationToken ct)
            => new HttpClient(this, false).SendAsync(request.GetHttpRequestMessage(), ct);
    }

    private sealed class Host : IBrazeConfigurationProvider, IContentCardHandler
    {
        public ContentCard[] Cards = [];
        public Task Handle(ContentCard[] cards, CancellationToken ct) { Cards = cards; return Task.CompletedTask; }
        public Task<BrazeEnvironmentInformation> GetHostEnvironmentInformation(CancellationToken ct) => Task.FromResult(new BrazeEnvironmentInformation
        {
            UserAgent = "test", BrowserName = "app", BrowserVersion = "1", OsVersion = "linux", DisplayResolution = new Resolution { Width = 1, Height = 1 },
            Locale = "en", TimeZone = "UTC", AppVersion = "1.0", AppBuildVersion = new Version(1, 0),
        });
        public Task SaveSdkConfiguration(BrazeSdkConfiguration sdkConfiguration, CancellationToken ct) => Task.CompletedTask;
        public Task<BrazeSdkConfiguration> GetSdkConfiguration(CancellationToken ct) =>
            Task.FromResult(new BrazeSdkConfiguration { UserId = "user-7", ConfigTime = DateTimeOffset.UtcNow, DeviceId = Guid.NewGuid() });
        public Task SavePushListenerState(PushListenerState state, CancellationToken ct) => Task.CompletedTask;
        public Task<PushListenerState> GetPushListenerState(CancellationToken ct) => Task.FromResult<PushListenerState>(null!);
        public Task ClearPushListenerState(CancellationToken ct) => Task.CompletedTask;
        public TimeSpan SessionTimeout => TimeSpan.FromMinutes(30);
    }

    private static AutofacServiceProvider Build(StandInServer server, Host host)
    {
        var builder = new ContainerBuilder();
        builder.Populate(new Microsoft.Extensions.DependencyInjection.ServiceCollection()
            .AddLogging().AddBrazeSdk()
            .AddSingleton<IHttpClient>(server).AddSingleton<IBrazeConfigurationProvider>(host).AddSingleton<IContentCardHandler>(host));
        return new AutofacServiceProvider(builder.Build());
    }

    [Test]
    public async Task Session_start_then_card_sync_hands_visible_cards_to_the_host()
    {
        var server = new StandInServer();
        var host = new Host();
        using var sp = Build(server, host);

        await sp.GetRequiredService<IBrazeSdkService>().InitializeSession("key", new Uri("http://127.0.0.1/"), "user-7", CancellationToken.None);
        await sp.GetRequiredService<IBrazeContentCardService>().RefreshCards(CancellationToken.None);

        Assert.That(server.Paths, Is.EqualTo(new[] { "/api/v3/data/", "/api/v3/content_cards/sync" }));
        Assert.That(host.Cards.Select(c => (c.Id, c.Title, c.Pinned, c.Type == ContentCardType.ShortNews)),
            Is.EqualTo(new[] { ("c1", "Hi user-7", true, true) }));
    }

    [Test]
    public void Cards_are_not_fetched_without_a_session()
    {
        var server = new StandInServer();
        var host = new Host();
        using var sp = Build(server, host);

        Assert.Throws<Sdk.Exceptions.BrazeOperationException>(() => sp.GetRequiredService<IBrazeSdkService>().ForceRefreshContentCards());
        Assert.That(server.Paths, Is.Empty);
    }

    [Test]
    public void Modal_html_is_parsed_into_markdown_elements()
    {
        using var sp = Build(new StandInServer(), new Host());
        var parsed = sp.GetRequiredService<IInAppModalHtmlParser>().ParseMessage(
            "<html><body><div class=\"bz-modal\"><div class=\"bz-sctn\"><div class=\"bz-text\" id=\"t1\"><p>Hello <b>world</b></p></div></div></div></body></html>");

        var text = parsed.Pages.Single().Elements.OfType<TextElement>().Single();
        Assert.That((text.MarkdownText, text.PlainText), Is.EqualTo(("Hello **world**", "Hello world")));
    }

    [Test]
    public void Modal_html_without_a_modal_section_is_rejected()
    {
        using var sp = Build(new StandInServer(), new Host());
        Assert.Throws<Http.Exceptions.BrazeProcessingException>(() => sp.GetRequiredService<IInAppModalHtmlParser>().ParseMessage("<p>no modal</p>"));
    }
}
