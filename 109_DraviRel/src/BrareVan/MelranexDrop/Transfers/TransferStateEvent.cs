/*
 * Records one transfer-level state change with its timestamp, whether the peer caused it, and a
 * status code; the state serializes as its enum name.
 */
using System.Text.Json.Serialization;

namespace BrareVan.MelranexDrop.Transfers;

internal class TransferStateEvent
{
    public long Created { get; set; }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    [JsonInclude]
    public InternalTransferState State
    {
        get;
        set;
    }

    [JsonInclude]
    public bool ByPeer
    {
        get;
        set;
    }

    [JsonInclude]
    public long StatusCode
    {
        get;
        set;
    }

    public override string ToString() => $"{State}";
}
