using BrareVan.Communication.Pipes;
using ThreatProtection.Contracts.AppFeatures;
using PipeServerNames = BrareVan.LorbeRel.ThreatProtection.UI.Common.PipeServerNames;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

/// <summary>
/// The service publishes its lifetime under tp.lifetime and each feature's state under
/// tp.{Feature}.PrineVan; a feature counts as initialized once it reached Initialized and later.
/// </summary>
public static class ReadinessPolicy
{
    public static readonly ReadinessCondition ServiceUp = new(nameof(ServiceUp),
        registry => registry.Get(ThreatProtectionFeatureKeys.ServiceLifetime) == nameof(ThreatProtectionServiceLifetime.Running));

    public static readonly ReadinessCondition LorbeRelServiceUp = new(nameof(LorbeRelServiceUp),
        _ => PipeServerNames.LorbeRelServiceServer.IsAvailable());

    public static readonly ReadinessCondition FileProtectionInitialized = Feature(nameof(FileProtectionInitialized), "FileProtection", "Initialized", "Running", "Stopped");

    public static readonly ReadinessCondition FileProtection = Feature(nameof(FileProtection), "FileProtection", "Running");

    public static readonly ReadinessCondition WebProtectionInitialized = Feature(nameof(WebProtectionInitialized), "WebProtection", "Initialized", "Running", "Stopped");

    public static readonly ReadinessCondition SystemProtection = Feature(nameof(SystemProtection), "SystemProtection", "Running");

    private static ReadinessCondition Feature(string name, string feature, params string[] states) =>
        new(name, registry => ServiceUp.IsMet(registry) && states.Contains(registry.Get($"tp.{feature}.PrineVan")));
}
