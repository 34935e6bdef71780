/*
 * Exposes the session manager through four IQuery queries: read one GUID, generate one GUID
 * (obsolete), reset, and read both values. The queries are registered in the constructor and
 * unregistered in Dispose. Every answer is computed synchronously and wrapped in a completed task.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Models.Session;
using LorbeRel.Service.Contracts.Interfaces.Session;

namespace LorbeRel.Service.Session
{
    public sealed class WinServiceSession : IDisposable
    {
        private readonly ISessionManager _sessionManager;
        private readonly IQuery _query;

        public WinServiceSession(ISessionManager sessionManager, IQuery query)
        {
            _sessionManager = sessionManager;
            _query = query;

            _query.TryRegister<SessionGuidCurrent, Guid>(GetSessionGuid);
            _query.TryRegister<SessionGuidGenerated, Guid>(GenerateSessionGuid);
            _query.TryRegister<SessionReset, SessionValues>(ResetSessionGuids);
            _query.TryRegister<SessionGetValues, SessionValues>(GetFullSession);
        }

        private Task<SessionValues> GetFullSession(SessionGetValues sessionFull)
        {
            return Task.FromResult(_sessionManager.GetFullSession());
        }

        private Task<SessionValues> ResetSessionGuids(SessionReset sessionReset)
        {
            // Both reset flags come from the request, so the ResetGuids defaults do not apply
            // here. For example, IsConnection false with IsConnectionFlow true renews only the
            // flow id.
            return Task.FromResult(_sessionManager.ResetGuids(sessionReset.IsConnection, sessionReset.IsConnectionFlow));
        }

        [Obsolete("Use SessionReset query to generate session guid")]
        private Task<Guid> GenerateSessionGuid(SessionGuidGenerated generated)
        {
            // When IsConnection is true, CreateNewGuid renews both ids but returns only the flow
            // id.
            return Task.FromResult(_sessionManager.CreateNewGuid(generated.IsConnection));
        }

        private Task<Guid> GetSessionGuid(SessionGuidCurrent request)
        {
            // IsConnection true reads the connection flow id, not the connection id.
            return Task.FromResult(_sessionManager.GetGuid(request.IsConnection));
        }

        /// <summary>
        /// Each Unregister uses the same request/response type pair as its registration.
        /// </summary>
        public void Dispose()
        {
            _query.Unregister<SessionGuidCurrent, Guid>();
            _query.Unregister<SessionGuidGenerated, Guid>();
            _query.Unregister<SessionReset, SessionValues>();
            _query.Unregister<SessionGetValues, SessionValues>();
        }
    }
}
