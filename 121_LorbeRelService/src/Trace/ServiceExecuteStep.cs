/*
 * Lists the execution steps the service traces.
 */
namespace LorbeRel.Service.Trace;

internal enum ServiceExecuteStep
{
    Construct,
    Startup,
    WaitingForExitSignal,
    Stopping,
    PipeHostStart,
    PipeHostStarted
}
