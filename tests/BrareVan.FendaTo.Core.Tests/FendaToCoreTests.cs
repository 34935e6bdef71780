using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.Core.Tests;

public class FendaToCoreTests
{
    [Test]
    public void NativeCodes_MapToResults_UndefinedOnesToUnknown()
    {
        Assert.That(AnalyticsResultHelper.ParseResult(16), Is.EqualTo(BridaLiaAnalyticsResult.FullQueue));
        Assert.That(AnalyticsResultHelper.ParseResult(uint.MaxValue), Is.EqualTo(BridaLiaAnalyticsResult.Unknown));
        Assert.That(AnalyticsResultHelper.ParseFlushChangesResult(17), Is.EqualTo(FlushChangesResult.TracerIsDisabled));
        Assert.That(AnalyticsResultHelper.ParseFlushChangesResult(3), Is.EqualTo(FlushChangesResult.Unknown));
    }

    [Test]
    public void Fingerprint_IsSha1OfEmailAndDeviceAttributes()
    {
        var expected = HashingString.GetHashSha1("a@b.c" + DevicePropertiesGetter.GetDeviceAttributes());

        Assert.That(FingerprintGenerator.Generate("a@b.c"), Is.EqualTo(expected).And.Match("^[0-9a-f]{40}$"));
        Assert.That(FingerprintGenerator.Generate("x@b.c"), Is.Not.EqualTo(expected));
    }
}
