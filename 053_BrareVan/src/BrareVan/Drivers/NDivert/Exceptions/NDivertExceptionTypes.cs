/*
 * Categories stored in NDivertException.ExceptionType; GeneralMessage is the default.
 */
namespace BrareVan.Drivers.NDivert.Exceptions;

public enum NDivertExceptionTypes
{
    GeneralMessage,
    NDivertServiceNotRunning,
    NDivertServiceNotInstalled,
    NDivertServiceNotUninstalled,
    NDivertNotStopped,
    NDivertServiceLocked,
}
