/*
 * Fallback tooltip state whose text is always an empty string.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Main;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels.DefaultStates;

internal class DefaultTooltip : BasePropertyChanged, ITooltip
{
    public string TooltipText => string.Empty;
}
