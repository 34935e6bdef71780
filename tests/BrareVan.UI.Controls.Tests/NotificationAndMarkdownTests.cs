using RalsaFen.Controls.Controls.Markdown;
using RalsaFen.Controls.Controls.Notifications;
using RalsaFen.Controls.Notifications;

namespace BrareVan.UI.Controls.Tests;

public class NotificationAndMarkdownTests
{
    private sealed class Dispatcher : IDispatcher
    {
        public bool CheckAccess() => true;
        public Task<ShowResult> InvokeAsync(Func<Task<ShowResult>> method) => method();
    }

    private sealed class Area : INotificationArea
    {
        public bool Busy;
        public readonly List<(string Id, NotificationOptions Options)> Shown = new();
        public string AreaName => "main";
        public Task<bool> Show(string id, object content, NotificationOptions options)
        {
            if (!Busy) Shown.Add((id, options));
            return Task.FromResult(!Busy);
        }
        public Task Close(string id) => Task.CompletedTask;
        public Task CloseAll() => Task.CompletedTask;
    }

    private sealed class Message : INotificationMessage
    {
        public string Id { get; set; } = "";
        public object Content { get; set; } = "";
        public string AreaName { get; set; } = "main";
        public TimeSpan? ExpirationTime { get; set; }
        public TimeSpan? GracePeriod { get; set; }
        public Action OnClick { get; set; } = () => { };
        public Action OnClose { get; set; } = () => { };
        public Action OnShown { get; set; } = () => { };
        public Action OnCloseClick { get; set; } = () => { };
    }

    [Test]
    public async Task Queue_HoldsWhileBusy_ShowsInOrderWithDefaultExpiry_DropsClosedAndUnknownArea()
    {
        var area = new Area { Busy = true };
        NotificationManager.AddArea(area);
        var manager = new NotificationManager(new Dispatcher());

        await manager.Show(new Message { Id = "a" });
        await manager.Show(new Message { Id = "b", ExpirationTime = TimeSpan.FromSeconds(3) });
        await manager.Show(new Message { Id = "c" });
        await manager.Show(new Message { Id = "x", AreaName = "none" });
        await manager.CloseNotification("c");
        area.Busy = false;
        await manager.ShowNext();

        Assert.That(area.Shown.Select(s => s.Id), Is.EqualTo(new[] { "a", "b" }));
        Assert.That(area.Shown.Select(s => s.Options.ExpirationTime!.Value.TotalSeconds), Is.EqualTo(new[] { 30d, 3d }));
        Assert.That(area.Shown[0].Options.GracePeriod, Is.EqualTo(TimeSpan.FromSeconds(5)));
    }

    [Test]
    public void Markdown_MarksAtLineStartOnly_BlankLinesDropped()
    {
        var elements = new MarkdownParser().Parse("# Title\r\n\n* one\n\t- two\n#plain\n  * text");

        Assert.That(elements.Select(e => e.GetType().Name), Is.EqualTo(new[]
        {
            nameof(HeaderMarkdownElement), nameof(UnorderedListMarkdownElement), nameof(UnorderedListSecondaryMarkdownElement),
            nameof(TextMarkdownElement), nameof(TextMarkdownElement)
        }));
        Assert.That(elements.Select(e => e.Text), Is.EqualTo(new[] { "Title", "one", "two", "#plain", "  * text" }));
    }
}
