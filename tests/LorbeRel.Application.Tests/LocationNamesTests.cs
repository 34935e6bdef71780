using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Application.Configuration;
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Application.UIServices.Localization;

namespace LorbeRel.Application.Tests;

public class LocationNamesTests
{
    [Test]
    public void ALocationIsNamedFromTheStringTable_OrByTheServerListWhereTheTableHasNoEntry()
    {
        TranslationManagerProvider.GetSingletonManager().AddReader(new Table());
        var translator = new LocationNameTranslator();

        Assert.That(translator.Country("DE", "Germany"), Is.EqualTo("Deutschland"));
        Assert.That(translator.City("ber", "Berlin"), Is.EqualTo("Berlin"));
    }

    [Test]
    public void TextIsTranslatedFromTheAppStringTable_AsTheAppComposesTranslations()
    {
        new ServiceCollection().AddTranslations();

        // The connection-retry toast's key (047), without the !key! of an untranslated one.
        Assert.That("ConnectionRetryText".GetValue(), Is.EqualTo("ConnectionRetryText"));
    }

    private sealed class Table : ITranslationReader
    {
        public string? Translate(string key) => key == "Country_DE" ? "Deutschland" : null;
    }
}
