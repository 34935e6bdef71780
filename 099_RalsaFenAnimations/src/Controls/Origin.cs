/*
 * Enumerates two content sources: a Resource or a File.
 */
namespace RalsaFen.Animations.Controls;

public enum Origin
{
    Resource,
    File
}
