/*
 * Holds the two filter weights and picks one per action type: a permit action gets PermitWeight,
 * and every other action type gets BlockWeight.
 */
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.FirewallV2.Models;

internal readonly record struct FilterEngineOptions(
    byte BlockWeight,
    byte PermitWeight)
{
    internal byte GetWeight(FWP_ACTION_TYPE actionType)
    {
        return actionType != FWP_ACTION_TYPE.FWP_ACTION_PERMIT ? BlockWeight : PermitWeight;
    }
}
