/*
 * Fetch outcome; Unknown is value 0, so it is the default.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

public enum FetchStatus
{
    Unknown,
    Success,
    Failed,
}
