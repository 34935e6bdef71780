/*
 * Stores at most one RPC session for a product and compares sessions only by token. A verification
 * succeeds, and an expiry clears the session, only when the tokens match.
 */
using BrareVan.Communication.Ipc.Core;
using UpdaterWindowsService.Interfaces;

namespace UpdaterWindowsService.Managers
{
    internal class SessionManager : ISessionManager
    {
        public RpcSession? ProductSession { get; set; }

        public void ResetSession()
        {
            ProductSession = null;
        }

        public bool VerifyProductSession(RpcSession newSession)
        {
            return IsValidSession(ProductSession, newSession);
        }

        public void SessionExpired(RpcSession session)
        {
            // An expiry for any token other than the stored one is ignored, so a session that has
            // since been replaced is not cleared when the old one ends.
            if (ProductSession == null || session == null || ProductSession.Token != session.Token)
            {
                return;
            }

            ResetSession();
        }

        private static bool IsValidSession(RpcSession? current, RpcSession newOne)
        {
            // With no session stored, nothing verifies until a product registers.
            if (current == null)
            {
                return false;
            }

            return current.Token == newOne.Token;
        }
    }
}
