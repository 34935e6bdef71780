/*
 * String keys whose values are their own identifiers, produced through nameof.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Common;

public static class Consts
{
    public const string ThemingLogger = nameof(ThemingLogger);
    public const string CommonNotificationArea = nameof(CommonNotificationArea);
}
