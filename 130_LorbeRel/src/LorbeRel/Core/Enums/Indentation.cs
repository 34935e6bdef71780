/*
 * Two indentation levels, with None as the zero default.
 */
namespace LorbeRel.Core.Enums;

public enum Indentation
{
    None,
    Level1,
}
