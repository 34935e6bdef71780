/*
 * Lists this module's translation keys, each tied to a resource name by ResourceEnum.
 */
using BrareVan.UI.Localization;

namespace BrareVan.LorbeRel.Shell.Dashboard.Localization;

internal enum TranslationKeys
{
    [ResourceEnum("MapLabel")]
    MapLabel,
}
