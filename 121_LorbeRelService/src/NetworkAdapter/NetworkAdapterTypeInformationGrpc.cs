/*
 * Serves adapter data over the INetworkAdapterTypeInformationGrpc contract. It maps the
 * repository's cached main adapter to a NetworkAdapterTypeInformation, or Empty when there is
 * none, and forwards the Valsalia adapter state from its provider. It also answers each
 * ValsaliaAdapterCriticalError notification by publishing a new one on the event source.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using LorbeRel.ServiceProxy.NetworkAdapter;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.NetworkAdapter;

public class NetworkAdapterTypeInformationGrpc : IServe<INetworkAdapterTypeInformationGrpc>, INetworkAdapterTypeInformationGrpc, IEventHandler<ValsaliaAdapterCriticalError>
{
    private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformationRepository;
    private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;
    private readonly IEventSource _events;

    public NetworkAdapterTypeInformationGrpc(
        IMainNetworkAdapterInformationRepository mainNetworkAdapterInformationRepository,
        IValsaliaAdapterStateProvider valsaliaAdapterStateProvider,
        IEventSource events)
    {
        _mainNetworkAdapterInformationRepository = mainNetworkAdapterInformationRepository;
        _valsaliaAdapterStateProvider = valsaliaAdapterStateProvider;
        _events = events;
    }

    /// <summary>
    /// Has no await, so it runs synchronously on the caller's thread. It can block on the
    /// repository lock and, once the five-second cache has expired, on the adapter query.
    /// </summary>
    public async Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation()
    {
        var networkAdapterInformation =  _mainNetworkAdapterInformationRepository.GetAndUpdateMainNetworkAdapterInformation();
        return networkAdapterInformation == null ? NetworkAdapterTypeInformation.Empty : new NetworkAdapterTypeInformation(networkAdapterInformation.Description, networkAdapterInformation.Type);
    }

    public async Task<ValsaliaAdapterState> GetValsaliaAdapterState()
    {
        return await _valsaliaAdapterStateProvider.GetAdapterState();
    }

    /// <summary>
    /// A fresh ValsaliaAdapterCriticalError is published rather than the received instance. The
    /// publish task goes to SafeIgnore instead of being awaited, so Handle returns a completed task
    /// at once.
    /// </summary>
    public Task Handle(ValsaliaAdapterCriticalError notification, CancellationToken cancellationToken)
    {
        _events.Publish(new ValsaliaAdapterCriticalError()).SafeIgnore();

        return Task.CompletedTask;
    }
}
