/*
 * Declares a field-less readonly record struct whose explicit empty constructor adds no state, so
 * new() equals default.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Commands;

public readonly record struct RestartThreatProtection
{
    public RestartThreatProtection()
    {
    }
}
