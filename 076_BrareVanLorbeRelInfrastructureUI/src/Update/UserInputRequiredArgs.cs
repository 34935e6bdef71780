/*
 * Immutable pair of an action text and an action, both required at initialization.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;

public readonly record struct UserInputRequiredArgs
{
    public required string ActionText { get; init; }

    public required string Action { get; init; }
}
