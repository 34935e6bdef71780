/*
 * Holds the current pair of session GUIDs, the connection id and the connection flow id. Both are
 * random at construction. A reset replaces the pair as a whole with a new SessionValues built from
 * the old one.
 */
using System;
using LorbeRel.Core.Models.Session;
using LorbeRel.Service.Contracts.Interfaces.Session;

namespace LorbeRel.Service.Session
{
    public class SessionManager : ISessionManager
    {
        private SessionValues _sessionValues = new(Guid.NewGuid(), Guid.NewGuid());

        /// <summary>
        /// isConnection true returns ConnectionFlowId, and false returns ConnectionId.
        /// </summary>
        public Guid GetGuid(bool isConnection = false)
        {
            return isConnection ? _sessionValues.ConnectionFlowId : _sessionValues.ConnectionId;
        }

        [Obsolete("Use SessionReset query to generate session guid")]
        public Guid CreateNewGuid(bool isConnection = false)
        {
            // resetConnectionId keeps its default of true in both calls. So isConnection true
            // renews both ids and returns the new flow id, while false renews only ConnectionId.
            return isConnection
                ? ResetGuids(resetConnectionFlowId: true).ConnectionFlowId
                : ResetGuids(resetConnectionId: true).ConnectionId;
        }

        public SessionValues GetFullSession()
        {
            return _sessionValues;
        }

        /// <summary>
        /// Each flag picks either a fresh GUID or the previous value. With the defaults (true,
        /// false), only ConnectionId changes. The new pair is stored before it is returned.
        /// </summary>
        public SessionValues ResetGuids(bool resetConnectionId = true, bool resetConnectionFlowId = false)
        {
            SessionValues previousSession = _sessionValues;
            Guid newConnectionId = resetConnectionId ? Guid.NewGuid() : previousSession.ConnectionId;
            Guid newConnectionFlowId = resetConnectionFlowId ? Guid.NewGuid() : previousSession.ConnectionFlowId;
            _sessionValues = new SessionValues(newConnectionId, newConnectionFlowId);
            return GetFullSession();
        }
    }
}
