/*
 * Styles for a marked line, with Unknown as the zero default.
 */
namespace LorbeRel.Core.Enums;

public enum StyleType
{
    Unknown,
    Bullet,
    Checkmark,
}
