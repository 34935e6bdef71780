/*
 * Mutable snapshot of one path's state, with byte counters, a status code, a flag for peer-caused
 * changes and directory fields. ToString prints only the state.
 */
namespace DraviRel.DalroFen.Client
{
    /// <summary>
    /// Current path state
    /// </summary>
    internal class PathStateEvent
    {
        public long Created { get; set; }
        public PathState State { get; set; }
        public long BytesSent { get; set; }
        public bool ByPeer { get; set; }
        public long StatusCode { get; set; }
        public string? BaseDir { get; set; }
        public long BytesReceived { get; set; }
        public string? FinalPath { get; set; }

        public override string ToString()
        {
            return $"{State}";
        }
    }
}
