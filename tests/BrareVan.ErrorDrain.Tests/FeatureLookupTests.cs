using BrareVan.ErrorDrain.Types;

namespace BrareVan.ErrorDrain.Tests;

public class FeatureLookupTests
{
    // Answers for namespaces that start with a known prefix, Ignore for the rest.
    private sealed class PrefixLookup(string prefix, FeatureScope scope) : INamespaceFeature
    {
        public FeatureInfo GetFeature(NamespaceInfo info) =>
            info.Name.StartsWith(prefix) ? new(prefix, scope, info) : new("", FeatureScope.Ignore);
    }

    private static Exception Catch(Action action)
    {
        try { action(); } catch (Exception ex) { return ex; }
        throw new InvalidOperationException();
    }

    [Test]
    public void GetFeature_FindsTheFeatureFromTheStackWhenTheThrowerIsUnknown()
    {
        var lookup = new FeatureLookup([new PrefixLookup("BrareVan.ErrorDrain.Tests", FeatureScope.Feature)]);

        // int.Parse throws inside System: the origin gives nothing, this test's frame gives the feature.
        var feature = lookup.GetFeature(Catch(() => int.Parse("x")));

        Assert.That(feature.Name, Is.EqualTo("BrareVan.ErrorDrain.Tests"));
        Assert.That(feature.Scope, Is.EqualTo(FeatureScope.Feature));
    }

    [Test]
    public void GetFeature_ScopeRules()
    {
        var ex = Catch(() => int.Parse("x"));

        // A Client match at the origin ends the search; a higher scope in the stack beats the origin's.
        Assert.That(new FeatureLookup([new PrefixLookup("System", FeatureScope.Client), new PrefixLookup("BrareVan", FeatureScope.Feature)]).GetFeature(ex).Name, Is.EqualTo("System"));
        Assert.That(new FeatureLookup([new PrefixLookup("System", FeatureScope.Platform), new PrefixLookup("BrareVan", FeatureScope.Feature)]).GetFeature(ex).Name, Is.EqualTo("BrareVan"));
        Assert.That(new FeatureLookup([]).GetFeature(ex), Is.EqualTo(FeatureInfo.Empty));
    }
}
