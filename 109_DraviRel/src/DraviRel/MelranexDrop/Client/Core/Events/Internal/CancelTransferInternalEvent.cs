/*
 * Internal event carrying the Guid of one session whose transfer is to be cancelled, fixed at
 * construction.
 */
using System;

using Newtonsoft.Json;

namespace DraviRel.MelranexDrop.Client.Core.Events.Internal
{
    [System.Obsolete("not used in v5")]
    internal class CancelTransferInternalEvent : MelranexDropInternalEvent
    {
        public Guid SessionId { get; }

        public CancelTransferInternalEvent(Guid sessionId)
        {
            SessionId = sessionId;
        }
    }
}
