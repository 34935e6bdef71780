/*
 * Lists two placement values for a section: Inline and Bottom.
 */
namespace BrareVan.LorbeRel.Shell.Settings.Configuration;

internal enum SectionPlacement
{
    Inline,
    Bottom
}
