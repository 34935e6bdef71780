/*
 * Carries one transfer identifier, set by the constructor and writable only inside the class.
 */
using System;

namespace BrareVan.MelranexDrop.MelranexDropWrap
{
    public class MaybeCancelFinishedTransfer
    {
        public Guid TransferID { get; private set; }
        public MaybeCancelFinishedTransfer(Guid transferID)
        {
            TransferID = transferID;
        }
    }
}
