using System.Globalization;
using BrareVan.UI.Localization.Contracts;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.UI.Localization.Tests;

public class TranslationTests
{
    private enum Sample
    {
        [Translation(new[] { nameof(TranslationKeys.Cancel) })]
        Attributed,
        Back
    }

    [OneTimeSetUp]
    public void AddReader() => TranslationManagerProvider.GetSingletonManager().AddReader(new ResourceTranslationReader());

    [Test]
    public void Lookup_ReadsStringTable_AndMarksUnknownKeys()
    {
        var manager = TranslationManagerProvider.GetSingletonManager();

        Assert.That(manager.Translate(nameof(TranslationKeys.Back)), Is.EqualTo("Back"));
        Assert.That(manager.Translate("NoSuchKey"), Is.EqualTo("!NoSuchKey!"));
    }

    [Test]
    public void GetEnumValue_TranslatesAttributeKeyOnce_AndMemberNameWithoutAttribute()
    {
        Assert.That(Sample.Attributed.GetEnumValue(), Is.EqualTo("Cancel"));
        Assert.That(Sample.Back.GetEnumValue(), Is.EqualTo("Back"));
    }

    [Test]
    public void LanguageChange_NotifiesProviderHandlers_OnlyOnRealChange()
    {
        var manager = TranslationManagerProvider.GetSingletonManager();
        var raised = 0;
        new TranslationProvider().ExecuteOnLanguageChanged((_, _) => raised++);

        manager.CurrentLanguage = new CultureInfo("de-DE");
        manager.CurrentLanguage = new CultureInfo("de-DE");

        Assert.That(raised, Is.EqualTo(1));
        Assert.That(CultureInfo.DefaultThreadCurrentUICulture!.Name, Is.EqualTo("de-DE"));
    }
}
