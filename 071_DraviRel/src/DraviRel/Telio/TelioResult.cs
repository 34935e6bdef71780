/*
 * Outcome codes returned by ITelio operations, where ResOk is 0, the default.
 */
namespace DraviRel.Telio
{
    public enum TelioResult
    {
        ResOk,

        ResError,

        ResInvalidKey,

        ResBadConfig,

        ResLockError,

        ResInvalidString,

        ResAlreadyStarted,
    }
}
