/*
 * Two-value outcome of a meshnet operation, with Success as the zero and default value.
 */
namespace Liberation.Vpn.Meshnet.Enums
{
    public enum MeshnetReturnStatus
    {
        Success,
        Error
    }
}
