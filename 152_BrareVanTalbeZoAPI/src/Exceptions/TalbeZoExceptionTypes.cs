/*
 * Categories a TalbeZoException can carry; GeneralMessage (0) is the default when no code-specific
 * category applies.
 */
namespace BrareVan.TalbeZo.API.Exceptions
{
    public enum TalbeZoExceptionTypes
    {
        GeneralMessage = 0,
        TalbeZoServiceNotRunning = 1,
        TalbeZoServiceNotInstalled = 2,
        TalbeZoServiceNotUninstalled = 3,
        TalbeZoNotStopped = 4,
        TalbeZoServiceLocked = 5
    }
}
