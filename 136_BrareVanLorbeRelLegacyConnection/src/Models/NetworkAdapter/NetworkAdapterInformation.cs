using System;
using System.Net;
using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

/// <summary>
/// The information describes a network adapter
/// </summary>
/// <param name="Name">Displayed name</param>
/// <param name="Description">Adapter description</param>
/// <param name="Ipv4Address">Ipv4 address</param>
/// <param name="Ipv4Mask">Ipv4 mask</param>
/// <param name="Network">Ipv4 network</param>
/// <param name="Type">Adapter card type</param>
/// <param name="Status">Current state</param>
/// <param name="Guid">Identity</param>
[Serializable]
public record NetworkAdapterInformation(
    string Name,
    string Description,
    IPAddress Ipv4Address,
    IPAddress Ipv4Mask,
    IPAddress Network,
    NetworkInterfaceType Type,
    OperationalStatus Status,
    Guid Guid);
