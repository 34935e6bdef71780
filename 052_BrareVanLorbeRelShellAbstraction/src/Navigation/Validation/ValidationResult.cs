/*
 * Immutable validation outcome; the private init setters leave the two factories as the only way
 * to set its values.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Validation;

public sealed record ValidationResult
{
    public bool Passed { get; private init; }
    public string? Reason { get; private init; }

    public static ValidationResult Fail(string reason) => new()
    {
        Passed = false,
        Reason = reason
    };

    public static ValidationResult Success() => new()
    {
        Passed = true
    };
}
