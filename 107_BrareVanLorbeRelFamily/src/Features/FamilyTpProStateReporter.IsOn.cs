namespace BrareVan.LorbeRel.Family.Features;

internal sealed partial class FamilyTpProStateReporter
{
    /// <summary>
    /// On while any feature runs; unknown until some feature has a state.
    /// </summary>
    protected override bool? IsOn()
    {
        var states = _featureStateKeys.Select(_stateRegistry.Get).Where(state => !string.IsNullOrEmpty(state)).ToList();
        return states.Count == 0 ? null : states.Contains("Running");
    }
}
