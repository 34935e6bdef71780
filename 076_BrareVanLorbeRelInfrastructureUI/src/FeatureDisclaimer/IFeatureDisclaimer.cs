/*
 * Describes one feature disclaimer: header visibility, primary and optional secondary buttons,
 * title and description as Enum values, optional alt text, closeability and an order value. It
 * also declares asynchronous members that report whether the feature is enabled and that show,
 * dismiss or respond to each button.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

public interface IFeatureDisclaimer
{
    public bool IsHeaderVisible { get; }
    public FeatureDisclaimerButton PrimaryButton { get; }
    public FeatureDisclaimerButton? SecondaryButton { get; }
    public Enum TitleText { get; }
    public Enum DescriptionText { get; }
    public FeatureDisclaimerAltText? AltText { get; }
    public bool IsCloseable { get; }
    public int Order { get; }

    public Task<bool> IsFeatureEnabled();
    public Task Dismiss(CancellationToken ct);
    public Task PrimaryButtonClick(CancellationToken ct);
    public Task SecondaryButtonClick(CancellationToken ct);
    public Task CloseButtonClick(CancellationToken ct);
    public Task ShowFeature(CancellationToken ct);
}
