/*
 * Nine shared variants; Neutral is zero, so it is every unset field's default.
 */
namespace BrareVan.UI.Aurora.Controls.Shared;

using Controls.Icons;

public enum Variant
{
    Neutral,
    Accent,
    Success,
    Warning,
    Critical,
    Subtle,
    VpnLargePrimary,
    VpnLargeWarning,
    VpnLargePositive
}
