/*
 * Declares two parameterless resets, one for kill switch functionality and one for its settings.
 */
namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

public interface IKillSwitchReset
{
    void ResetKillSwitchFunctionality();
    void ResetKillSwitchSettings();
}
