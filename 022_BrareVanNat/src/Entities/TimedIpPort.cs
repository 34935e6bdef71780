/*
 * Stamps an IpPortPair with an event time. ToString prints "pair @ time".
 */
using System;
namespace BrareVan.Nat.Entities;

public struct TimedIpPort
{
    public IpPortPair IpsPair;
    public DateTime EventTime;

    public static TimedIpPort New(IpPortPair ipPortPair, DateTime eventTime)
    {
        return new TimedIpPort() { IpsPair = ipPortPair, EventTime = eventTime };
    }

    public override string ToString()
    {
        return $"{IpsPair} @ {EventTime}";
    }
}
