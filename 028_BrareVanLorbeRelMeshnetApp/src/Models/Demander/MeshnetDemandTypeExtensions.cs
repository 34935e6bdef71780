/*
 * Decides the dialog size for a Meshnet demand. ShouldShowLargeDialog returns true for the ten
 * MeshnetDemandType values listed in its pattern and false for every other value.
 */
namespace BrareVan.LorbeRel.Meshnet.App.Models.Demander;

internal static class MeshnetDemandTypeExtensions
{
    public static bool ShouldShowLargeDialog(this MeshnetDemandType meshnetDemand)
    {
        // A new demand type gets the small dialog unless it is added to this pattern.
        if (meshnetDemand is
                MeshnetDemandType.Connection or
                MeshnetDemandType.DeviceRemove or
                MeshnetDemandType.DnsRemove or
                MeshnetDemandType.DeviceDisable or
                MeshnetDemandType.DeviceRename or
                MeshnetDemandType.ConnectToDevice or
                MeshnetDemandType.SendFiles or
                MeshnetDemandType.TrafficRouting or
                MeshnetDemandType.LocalNetworkAccess or
                MeshnetDemandType.AcceptInvite)
        {
            return true;
        }

        return false;
    }
}
