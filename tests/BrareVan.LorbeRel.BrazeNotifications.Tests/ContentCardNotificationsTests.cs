using System.Net;
using System.Reflection;
using System.Text.Json.Nodes;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.Sdk.Configuration;
using BrareVan.Communication.InProcess;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.LorbeRel.BrazeNotifications.Configuration;
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification.Elements;
using BrareVan.LorbeRel.BrazeNotifications.Mappers;
using BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Commands;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Braze;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.BrazeNotifications.Tests;

public class ContentCardNotificationsTests
{
    private WebApplication _server = null!;
    private readonly List<string> _paths = [];

    // Local stand-in for the marketing server: answers the card sync from the user id it is sent.
    [OneTimeSetUp]
    public async Task StartServer()
    {
        Environment.SetEnvironmentVariable("LORBEREL_PATHS_ROOT", Directory.CreateTempSubdirectory("braze").FullName);
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0));
        _server = builder.Build();
        _server.MapPost("/api/v3/{**path}", async (HttpRequest request, string path) =>
        {
            lock (_paths) _paths.Add(path);
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync())!;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return path.StartsWith("content_cards")
                ? Results.Json(new
                {
                    cards = new object[]
                    {
                        new { id = "c1", tp = "short_news", tt = "Hi " + body["user_id"], ds = "News", ca = now, ea = now + 3600, p = true, u = "https://www.account.example/renew" },
                        new { id = "c2", tp = "captioned_image", tt = "Offer", ds = "Half price", ca = now - 60, ea = now + 3600, v = true, u = "https://shop.example.test/offer" },
                    },
                    last_full_sync_at = now,
                    last_card_updated_at = now,
                })
                : Results.Json(new { config = new { time = now }, triggers = Array.Empty<object>() });
        });
        await _server.StartAsync();
    }

    [OneTimeTearDown]
    public Task StopServer() => _server.DisposeAsync().AsTask();

    // A card linking to the account site's domain opens with a TrustPass; one linking elsewhere doesn't.
    [Test]
    public async Task Content_cards_synced_for_the_user_become_in_app_notifications()
    {
        var events = new Events();
        using var sp = Services(events);

        await sp.GetRequiredService<IBrazeSdkService>().InitializeSession("key", new Uri(_server.Urls.First() + "/"), "user-7", CancellationToken.None);
        sp.GetRequiredService<IBrazeSdkService>().ForceRefreshContentCards();
        for (var i = 0; i < 100 && events.Cards is null; i++) await Task.Delay(100);

        Assert.That(_paths, Does.Contain("content_cards/sync"));
        Assert.That(events.Cards!.Select(c => (c.MessageId, c.AppNotification!.Title, c.Priority, c.State, c.BrazeCardType, c.Type, c.Trusted)), Is.EquivalentTo(new[]
        {
            ("Braze_c1", "Hi user-7", InAppNotificationPriority.High, InAppNotificationState.Active, BrazeCardType.ShortNews, InAppNotificationType.BrazeContentCard, true),
            ("Braze_c2", "Offer", InAppNotificationPriority.Medium, InAppNotificationState.Inactive, BrazeCardType.CaptionedImage, InAppNotificationType.BrazeContentCard, false),
        }));
    }

    [Test]
    public void Modal_message_html_becomes_the_dialog_markdown_elements()
    {
        using var sp = Services(new Events());
        var pages = sp.GetRequiredService<IInAppModalHtmlParser>().ParseMessage(
            "<html><body><div class=\"bz-modal\"><div class=\"bz-sctn\"><div class=\"bz-text\" id=\"t1\"><p>Renew <b>today</b></p></div></div></div></body></html>");
        var message = new ModalDialogMessage { Message = "m", TriggerId = "t", MessageClose = "c", Pages = pages.Pages, ActivePageId = pages.ActivePageId, Assets = [] };

        var modal = sp.GetRequiredService<IModalNotificationDataMapper>().Map(message, CancellationToken.None);

        Assert.That(modal.Items.OfType<ParagraphElement>().Select(p => p.Markdown), Is.EqualTo(new[] { "Renew **today**" }));
    }

    // Joined as BrazeNotificationsModule joins them; the screens' hosts (notification area, dialogs, toasts) are not used on this path.
    private static AutofacServiceProvider Services(Events events)
    {
        var services = new ServiceCollection().AddLogging().AddHttpClient()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection([new("MySubscriptionUrl", "https://my.account.example/subscription")]).Build())
            .AddBrazeSetup().AddBrazeNotifications()
            .AddSingleton<IEnvironmentInformationProvider, HostEnvironment>()
            .AddSingleton<IEventFacade>(events);
        foreach (var host in new[] { typeof(INotificationManager), typeof(IUrlWithTrustPassLauncher), typeof(IBrowser), typeof(ICommandFactory), typeof(IActionCenterNotificationManager), typeof(IDialogService) })
        {
            services.AddSingleton(host, Unused.For(host));
        }

        var builder = new ContainerBuilder();
        builder.Populate(services);
        return new AutofacServiceProvider(builder.Build());
    }

    private sealed class HostEnvironment : IEnvironmentInformationProvider
    {
        public BrazeEnvironmentInformation GetEnvironmentInformation() => new()
        {
            UserAgent = "test", BrowserName = "app", BrowserVersion = "1", OsVersion = "linux", DisplayResolution = new Resolution { Width = 1, Height = 1 },
            Locale = "en", TimeZone = "UTC", AppVersion = "1.0", AppBuildVersion = new Version(1, 0),
        };
    }

    private sealed class Events : IEventFacade
    {
        public IReadOnlyList<BrazeInAppNotificationData>? Cards;
        public Task Publish<T>(T message, PublishOptions options, CancellationToken ct) => Add(message);
        public Task Publish<T>(T message, CancellationToken ct) => Add(message);
        public Task Publish<T>(T message) => Add(message);
        public Task PublishAsync<T>(T @event, CancellationToken token = default) => Add(@event);
        public void PublishAndForget<T>(T @event, CancellationToken token = default) => Add(@event);
        public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SubscriberOptions options) { }
        public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) { }
        private Task Add(object? message)
        {
            if (message is BrazeContentCardsRefreshed refreshed) Cards = refreshed.Cards;
            return Task.CompletedTask;
        }
    }

    // The UI hosts the notification service is built with; nothing on this path calls them.
    public class Unused : DispatchProxy
    {
        public static object For(Type type) => typeof(DispatchProxy).GetMethod(nameof(Create), 2, Type.EmptyTypes)!.MakeGenericMethod(type, typeof(Unused)).Invoke(null, null)!;
        protected override object Invoke(MethodInfo? targetMethod, object?[]? args) => throw new InvalidOperationException(targetMethod?.Name);
    }
}
