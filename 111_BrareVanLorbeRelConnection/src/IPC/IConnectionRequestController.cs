/*
 * Contract exposing start and stop operations for a connection request controller.
 */
namespace BrareVan.LorbeRel.Connection.IPC;

internal interface IConnectionRequestController
{
    void Start();

    void Stop();
}
