using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.Interfaces;

    /// <summary>
    ///     Product-side client of the update service.
    /// </summary>
    public interface IUpdateServiceIpcClient
    {
        RpcSession GetSession();

        Task<RpcSession> GetSessionAsync();

        Task<RpcResult<GetLatestReleaseResponse>> GetLatestRelease(GetLatestReleaseMessage message, CancellationToken cancellationToken = default);

        Task<RpcResult> RegisterProduct(ProductRegistrationMessage message, CancellationToken cancellationToken = default);

        Task<RpcResult> RegisterProductV2(ProductRegistrationMessageV2 message, CancellationToken cancellationToken = default);

        Task<RpcResult> RegisterProductV3(ProductRegistrationMessageV3 message, CancellationToken cancellationToken = default);

        Task<RpcResult> CheckForProductUpdates(CheckForProductUpdatesMessage message, CancellationToken cancellationToken = default);

        Task<RpcResult> Heartbeat(SimpleProductRequestMessage message, CancellationToken cancellationToken = default);

        Task<RpcResult<ServiceCapabilitiesMessage>> GetServiceCapabilities();
    }
