namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

/// <summary>
/// A feature notice shown as one step of a feature walkthrough.
/// </summary>
public interface IWalkthroughFeatureDisclaimer : IFeatureDisclaimer
{
}
