/*
 * Immutable description of one push notification button: its type, required title and action, and
 * optional target URL.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models;

using BrareVan.BrazeWrapper.Models.Types;

public sealed record PushActionButton
{
    public PushActionType Type { get; init; }
    public required string Title { get; init; }
    public required string Action { get; init; }
    public Uri? Url { get; init; }
}
