/*
 * Internal event pointing at one file within a session, by session Guid and file identifier
 * string, both fixed at construction.
 */
using System;

using Newtonsoft.Json;

namespace DraviRel.MelranexDrop.Client.Core.Events.Internal
{
    [System.Obsolete("not used in v5")]
    internal class CancelFileInternalEvent : MelranexDropInternalEvent
    {
        public Guid SessionId { get; }
        public string FileID { get; }

        public CancelFileInternalEvent(Guid sessionId, string fileID)
        {
            SessionId = sessionId;
            FileID = fileID;
        }
    }
}
