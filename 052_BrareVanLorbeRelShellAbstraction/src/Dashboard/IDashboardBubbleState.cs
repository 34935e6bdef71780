/*
 * Contract for setting a dashboard bubble to one BubbleState value.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dashboard;

public interface IDashboardBubbleState
{
    void SetState(BubbleState state);
}
