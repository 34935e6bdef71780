/*
 * Internal event asking to cancel every session file for one peer in one direction. The
 * StringEnumConverter attribute makes Json.NET write Direction as its enum name instead of a
 * number.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using DraviRel.MelranexDrop.Client.Entities.Sessions;

namespace DraviRel.MelranexDrop.Client.Core.Events.Internal
{
    [System.Obsolete("not used in v5")]
    internal class CancelAllPeerSessionFilesInternalEvent : MelranexDropInternalEvent
    {
        public string Peer { get; }

        [JsonConverter(typeof(StringEnumConverter))]
        public InOut Direction { get; }

        public CancelAllPeerSessionFilesInternalEvent(string peer, InOut direction)
        {
            Peer = peer;
            Direction = direction;
        }
    }
}
