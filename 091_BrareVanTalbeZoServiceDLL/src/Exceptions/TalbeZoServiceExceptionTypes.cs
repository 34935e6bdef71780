/*
 * Categories a TalbeZoServiceException can report; GeneralMessage is the zero default.
 */
namespace BrareVan.TalbeZo.Service.DLL.Exceptions;

public enum TalbeZoServiceExceptionTypes
{
    GeneralMessage,
    TalbeZoServiceNotRunning,
    TalbeZoServiceNotInstalled,
    TalbeZoServiceNotUninstalled,
    TalbeZoNotStopped,
    TalbeZoServiceLocked
}
