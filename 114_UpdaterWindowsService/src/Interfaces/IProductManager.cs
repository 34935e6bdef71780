/*
 * Operations on one product over IPC: registering it from an RPC session, getting the latest
 * release or running an update check on an optional channel that defaults to null, verifying or
 * expiring sessions, and updating product data with an optional registry write.
 */
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using System.Threading.Tasks;
using UpdaterWindowsService.Interfaces.Data;

namespace UpdaterWindowsService.Interfaces
{
    public interface IProductManager
    {
        IProduct Product { get; }

        Task<RpcResult> RegisterProduct(RpcSession session, ProductRegistrationMessageV3 message);

        Task<RpcResult<GetLatestReleaseResponse>> GetLatestRelease(string updateChannel = null);

        Task<RpcResult> RunUpdateCheck(bool manuallyInitiated, string updateChannel = null);

        Task RunOnStartupUpdate();

        void SessionExpired(RpcSession session);

        bool VerifySession(RpcSession newSession);

        bool UpdateProductData(IProduct product, bool writeToRegistry);
    }
}
