/*
 * Records one transfer-level state change with its time, whether the peer caused it, and a status
 * code.
 */
namespace DraviRel.DalroFen.Client;

internal class TransferStateEvent
{
    public long Created { get; set; }
    public InternalTransferState State { get; set; }
    public bool ByPeer { get; set; }
    public long StatusCode { get; set; }

    public override string ToString()
    {
        return $"{State}";
    }
}
