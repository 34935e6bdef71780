/*
 * Holds the one current product RPC session, which may be null, with calls to reset, verify or
 * expire it.
 */
using BrareVan.Communication.Ipc.Core;

namespace UpdaterWindowsService.Interfaces
{
    internal interface ISessionManager
    {
        RpcSession? ProductSession { get; set; }

        void ResetSession();

        bool VerifyProductSession(RpcSession newSession);

        void SessionExpired(RpcSession session);
    }
}
