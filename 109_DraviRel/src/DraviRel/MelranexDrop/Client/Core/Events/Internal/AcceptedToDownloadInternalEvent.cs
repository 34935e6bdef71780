/*
 * Internal event naming a session, the file identifiers accepted from it and the folder to
 * download them into. All three are get-only and hold exactly what the constructor received.
 */
using System;

using Newtonsoft.Json;

using DraviRel.MelranexDrop.Client.Entities.Sessions;

namespace DraviRel.MelranexDrop.Client.Core.Events.Internal
{
    [System.Obsolete("not used in v5")]
    internal class AcceptedToDownloadInternalEvent : MelranexDropInternalEvent
    {
        public Guid SessionId { get; }
        public string[] FileIDs { get; }
        public string DownloadsFolder { get; }

        public AcceptedToDownloadInternalEvent(Guid sessionId, string[] fileIDs, string downloadsFolder)
        {
            SessionId = sessionId;
            FileIDs = fileIDs;
            DownloadsFolder = downloadsFolder;
        }
    }
}
