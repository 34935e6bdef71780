/*
 * Mutable transfer record whose state and path histories are arrays read newest-last. The helper
 * methods take the final element as current and return null when the array is empty.
 */
using System;

namespace DraviRel.DalroFen.Client
{
    internal class Transfer
    {
        public Guid ID { get; set; }
        public long Created { get; set; }
        public string PeerID { get; set; } = string.Empty;
        public TransferType Type { get; set; }
        public TransferStateEvent[] States { get; set; } = Array.Empty<TransferStateEvent>();
        public TransferPath[] Paths { get; set; } = Array.Empty<TransferPath>();

        internal long GetSize()
        {
            // The size is the sum of every path's Size, and an empty Paths gives 0.
            long size = 0;
            foreach (var file in Paths)
            {
                size += file.Size;
            }

            return size;
        }

        internal InternalTransferState? GetCurrentState()
        {
            return States.Length > 0
                ? States[States.Length - 1].State
                : null;
        }

        internal TransferStateEvent? GetLastStateEvent()
        {
            return States.Length > 0
                ? States[States.Length - 1]
                : null;
        }

        internal long? GetStatusCode()
        {
            // A status code is reported only when the latest state is failed; otherwise the result
            // is null even if the event carries a code.
            if (GetCurrentState() == InternalTransferState.failed)
                return GetLastStateEvent()?.StatusCode;
            return null;
        }

        internal TransferPath? GetLastPathEvent()
        {
            return Paths.Length > 0
                ? Paths[Paths.Length - 1]
                : null;
        }

        public override string ToString()
        {
            // Prints "undefined" for the state when States is empty.
            return $"{Type} (transfer_id: '{ID}', peer: {PeerID}, paths: {Paths.Length}, state: '{GetCurrentState()?.ToString() ?? "undefined"}')";
        }
    }
}
