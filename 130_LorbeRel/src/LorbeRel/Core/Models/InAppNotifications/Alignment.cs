/*
 * Three horizontal alignments; Left is the zero default.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum Alignment
{
    Left,
    Middle,
    Right,
}
