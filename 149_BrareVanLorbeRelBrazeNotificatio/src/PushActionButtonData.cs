/*
 * One push action button: a title, an action string and a required, non-nullable URL.
 */
namespace BrareVan.LorbeRel.BrazeNotifications.Contracts;

public sealed record PushActionButtonData(
    string Title,
    string Action,
    Uri Url);
