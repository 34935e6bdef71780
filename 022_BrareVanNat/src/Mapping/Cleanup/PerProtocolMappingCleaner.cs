/*
 * Expires stale entries in one protocol's map against a given time. Machine-used ports always
 * expire after 60 seconds, whatever limit the caller passes. Port mappings and NAT entries expire
 * once their time stamp is secondsToDrop or more seconds old. Each expired port mapping also takes
 * the forward entry keyed by the same pair, so no forward lookup points at a freed port. NAT
 * entries are judged only by their own time stamp.
 */
using BrareVan.Nat.Entities;

namespace BrareVan.Nat.Mapping.Cleanup;

internal static class PerProtocolMappingCleaner
{
    public static void CleanUp(PerProtocolMap protocolMap, int secondsToDrop, DateTime now)
    {
        MachinePortsCleanup(protocolMap, now);

        var cleaner = new DictionaryCleaner<Port, TimedIpPort>(protocolMap.PortMapped);
        cleaner.Cleanup(keyValue => ShouldPortBeCleaned(protocolMap, secondsToDrop, now, keyValue));

        var cleaner2 = new DictionaryCleaner<NatPortKey, NatMapItem>(protocolMap.NatMapping);
        cleaner2.Cleanup(keyValue => ShouldNatEntryBeCleaned(secondsToDrop, now, keyValue));
    }

    private static bool ShouldNatEntryBeCleaned(int secondsToDrop, DateTime now, KeyValuePair<NatPortKey, NatMapItem> keyValue)
    {
        return (now - keyValue.Value.TimeStamp).TotalSeconds >= secondsToDrop;
    }

    private static bool ShouldPortBeCleaned(PerProtocolMap protocolMap, int secondsToDrop, DateTime now, KeyValuePair<Port, TimedIpPort> keyValue)
    {
        // The test is inclusive: with secondsToDrop 60, an entry exactly 60 seconds old is
        // dropped.
        if ((now - keyValue.Value.EventTime).TotalSeconds >= secondsToDrop)
        {
            var valIpsPair = keyValue.Value.IpsPair;
            protocolMap.ForwardMapping.Remove(valIpsPair);
            return true;
        }
        return false;
    }

    public static void MachinePortsCleanup(PerProtocolMap protocolMap, DateTime now)
    {
        var cleaner = new DictionaryCleaner<Port, DateTime>(protocolMap.MachinePortUsed);
        cleaner.Cleanup(keyValue => (now - keyValue.Value).TotalSeconds >= 60);
    }
}
