/*
 * Named states; Attention is 0, so it is the default value of this enum.
 */
namespace BrareVan.UI.Aurora.Controls.Controls;

public enum State
{
    Attention,
    Caution,
    Critical,
    Info,
    InfoSecondary,
    Success,
    Inactive,
    Neutral,
    SuccessNeutral,
    AttentionNeutral,
    CriticalNeutral,
}
