/*
 * Records a client endpoint with a timestamp and prints it as "client@time".
 */
using System;
namespace BrareVan.Nat.Entities;

public class NatMapItem
{
    public IpPort Client;
    public DateTime TimeStamp;

    public override string ToString()
    {
        return $"{Client}@{TimeStamp}";
    }
}
