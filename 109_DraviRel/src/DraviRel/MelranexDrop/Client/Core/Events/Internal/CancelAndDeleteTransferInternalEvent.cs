/*
 * Internal event carrying only the Guid of a session whose transfer is to be cancelled and
 * deleted.
 */
using System;

using Newtonsoft.Json;

namespace DraviRel.MelranexDrop.Client.Core.Events.Internal
{
    [System.Obsolete("not used in v5")]
    internal class CancelAndDeleteTransferInternalEvent : MelranexDropInternalEvent
    {
        public Guid SessionId { get; }

        public CancelAndDeleteTransferInternalEvent(Guid sessionId)
        {
            SessionId = sessionId;
        }
    }
}
