/*
 * Records one state change of a transfer path: when it happened, the new state, byte counts,
 * whether the peer caused it, a status code, the base directory and the final path, with
 * JsonInclude marking most properties for System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace BrareVan.MelranexDrop.Transfers;

internal class PathStateEvent
{
    public long Created { get; set; }

    public PathState State { get; set; }

    [JsonInclude]
    public long BytesSent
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

    [JsonInclude]
    public string BaseDir { get; set; }

    [JsonInclude]
    public long BytesReceived
    {
        get;
        set;
    }

    [JsonInclude]
    public string FinalPath
    {
        get;
        set;
    }

    public override string ToString() => $"{State}";
}
