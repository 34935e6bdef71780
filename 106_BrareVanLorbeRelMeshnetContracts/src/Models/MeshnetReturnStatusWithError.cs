/*
 * An immutable result that pairs a MeshnetReturnStatus with an error message and a numeric code.
 * Success() gives an empty message and code 0.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetReturnStatusWithError
{
    public MeshnetReturnStatusWithError(string error, MeshnetReturnStatus status, int errorCode = 0)
    {
        Error = error;
        Status = status;
        ErrorCode = errorCode;
    }

    public static MeshnetReturnStatusWithError Success() => new MeshnetReturnStatusWithError(string.Empty, MeshnetReturnStatus.Success);

    public string Error { get; }
    public MeshnetReturnStatus Status { get; }
    public int ErrorCode { get; }
}
