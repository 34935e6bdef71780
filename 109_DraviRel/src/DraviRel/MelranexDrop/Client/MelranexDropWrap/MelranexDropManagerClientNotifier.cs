/*
 * Holds the callback that receives event text; it defaults to a no-op, so invoking it before
 * assignment does nothing.
 */
using DraviRel.MelranexDrop.Client.Common;
using System;

namespace DraviRel.MelranexDrop.Client.MelranexDropWrap
{
    internal class MelranexDropManagerClientNotifier : IMelranexDropManagerClientNotifier
    {
        public Action<string> OnMelranexDropEvent { get; set; } = _ => { };
    }
}
