using System.Net;
using BrareVan.Communication.InProcess;
using MediatR;

namespace BrareVan.LorbeRel.Network.Contracts.Messages;

/// <summary>
/// Event carrying the IP address of the adapter found by the Valsalia scan.
/// </summary>
public sealed class ValsaliaAdapterFound : IBaseEvent, INotification
{
    public ValsaliaAdapterFound(IPAddress ipAddress)
    {
        IPAddress = ipAddress;
    }

    public IPAddress IPAddress { get; }
}
