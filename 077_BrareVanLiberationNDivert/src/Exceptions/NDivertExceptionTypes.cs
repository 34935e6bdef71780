/*
 * Lists failure kinds; GeneralMessage is zero, so it is the default value.
 */
namespace BrareVan.Liberation.NDivert.Exceptions;

public enum NDivertExceptionTypes
{
    GeneralMessage,
    NDivertServiceNotRunning,
    NDivertServiceNotInstalled,
    NDivertServiceNotUninstalled,
    NDivertNotStopped,
    NDivertServiceLocked
}
