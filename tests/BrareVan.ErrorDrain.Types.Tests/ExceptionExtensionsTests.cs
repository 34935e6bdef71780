
namespace BrareVan.ErrorDrain.Types.Tests;

public class ExceptionExtensionsTests
{
    [Test]
    public void Labels_FirstFeatureWins_ReasonsPrepend_CopySkipsTheStamp()
    {
        var ex = new Exception().TryAddFeature(_ => "a").TryAddFeature(_ => "b").WithReason("r1").WithReason("r2").StampStackTrace();

        var copy = new Exception().WithData(ex);

        Assert.That(ex.Data[ExceptionExtensions.FeatureKey], Is.EqualTo("a"));
        Assert.That(ex.TryGetReason(), Is.EqualTo("r2, r1"));
        Assert.That(copy.TryGetReason(), Is.EqualTo("r2, r1"));
        Assert.That(copy.TryGetStackTraceReplacement(), Is.Null);
    }

    [Test]
    public void StampStackTrace_IsReadBackInPlaceOfTheRealTrace()
    {
        MethodCallInfo[] frames = [new("A.B.M()", "f.cs", 7), new("A.B.N(Int32)", null, 0)];

        var read = new Exception().StampStackTrace(frames).AsCallInfo(true);

        Assert.That(read, Is.EqualTo(frames));
        Assert.That(read.AsString(), Is.EqualTo("at A.B.M() in f.cs:line 7" + Environment.NewLine + "at A.B.N(Int32)"));
    }

    [Test]
    public void Walk_VisitsEachAggregateChildOnce_BeforeTheAggregate()
    {
        var first = new Exception("a");
        var second = new Exception("b");
        var aggregate = new AggregateException(first, second);
        var seen = new List<Exception>();

        aggregate.Walk(seen.Add);

        Assert.That(seen, Is.EqualTo(new Exception[] { first, second, aggregate }));
    }
}
