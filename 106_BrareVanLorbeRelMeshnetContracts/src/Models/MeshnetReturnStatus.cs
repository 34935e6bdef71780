/*
 * Failure aliases Error, so both equal 0 and default(MeshnetReturnStatus) is Error.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Models
{
    public enum MeshnetReturnStatus
    {
        Error,
        Success,
        Failure = Error
    }
}
