using System.Net.Http;
using BrareVan.Communication.InProcess;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Updates;

namespace LorbeRel.Core.Tests;

public class CoreHelpersTests
{
    [Test]
    public void RemoteConfigLists_AreSplitTrimmedAndParsed()
    {
        Assert.That(" a, b ;;c ".GetStringArray(), Is.EqualTo(new[] { "a", "b", "c" }));
        Assert.That(" , ".GetStringArray(), Is.Null);
        Assert.That(((string?)null).GetStringArray(), Is.Null);

        Assert.That("timeout, Nonsense, 2, api".GetEnumArray(KnownExceptions.None),
            Is.EqualTo(new[] { KnownExceptions.Timeout, KnownExceptions.None, KnownExceptions.None, KnownExceptions.Api }));

        Assert.That("AM|PM".GetStringTuples(), Is.EqualTo(new[] { Tuple.Create("AM", "PM") }));
        Assert.Throws<FormatException>(() => "AM".GetStringTuples());
    }

    [Test]
    public void Strings_KeepLettersAndSurviveSecureRoundTrip()
    {
        Assert.That("Dark web: 3 alerts!".LeaveOnlyLetters(), Is.EqualTo("Darkwebalerts"));
        Assert.That("p@ss w0rd".ToSecureString().ToUnsecureString(), Is.EqualTo("p@ss w0rd"));
        Assert.That(((string?)null).ToSecureString().ToUnsecureString(), Is.Empty);
    }

    [Test]
    public void ApiCommunicationErrors_AreRecognisedThroughWrappers()
    {
        Assert.That(CommonExceptionsHelper.IsApiCommunicationException(new LorbeRelCoreException("x", new HttpRequestException())), Is.True);
        Assert.That(CommonExceptionsHelper.IsApiCommunicationException(new InvalidOperationException()), Is.False);
        Assert.That(new TaskCanceledException().IsLorbeRelApiException(), Is.True);
        Assert.That(new LorbeRelCoreException("x", new HttpRequestException()).IsLorbeRelApiException(), Is.False);
    }

    [Test]
    public void ReportExceptions_CarryTheirValuesInData()
    {
        var ex = new VpnConnectionFailedException("failed", "ValsaLia", new Dictionary<string, object> { ["ServerID"] = 7 });

        Assert.That(ex.Data["ServerID"], Is.EqualTo(7));
        Assert.That(ex.Data["VpnType"], Is.EqualTo("ValsaLia"));
    }

    [Test]
    public void AssemblyTypeCache_FindsLoadedTypesByFilter()
    {
        var types = AssemblyTypeCache.GetFilteredTypes(type => type.Name == nameof(CoreHelpersTests));

        Assert.That(types, Is.EqualTo(new[] { typeof(CoreHelpersTests) }));
    }

    [Test]
    public async Task PublishByType_PublishesANewInstanceAsItsOwnType()
    {
        var facade = new RecordingEventFacade();

        await facade.PublishByType(typeof(CancelConnection));

        Assert.That(facade.Published, Is.EqualTo(new object[] { new CancelConnection() }));
        Assert.That(facade.PublishedAs, Is.EqualTo(new[] { typeof(CancelConnection) }));
    }

    private sealed class RecordingEventFacade : IEventFacade
    {
        public List<object?> Published { get; } = [];
        public List<Type> PublishedAs { get; } = [];

        public Task Publish<T>(T message, CancellationToken ct)
        {
            Published.Add(message);
            PublishedAs.Add(typeof(T));
            return Task.CompletedTask;
        }

        public Task Publish<T>(T message, PublishOptions options, CancellationToken ct) => throw new NotSupportedException();
        public Task Publish<T>(T message) => throw new NotSupportedException();
        public Task PublishAsync<T>(T @event, CancellationToken token = default) => throw new NotSupportedException();
        public void PublishAndForget<T>(T @event, CancellationToken token = default) => throw new NotSupportedException();
        public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SubscriberOptions options) => throw new NotSupportedException();
        public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) => throw new NotSupportedException();
    }
}
