/*
 * Turns roaming prevention on for an endpoint, turns it off entirely, and disconnects an endpoint.
 */
using System.Net;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;

public interface IServerRoamingPrevention
{
    void ActivatePrevention(IPEndPoint connectionEndPoint);
    void Disconnect(IPEndPoint connectionEndPoint);
    void DeactivatePrevention();
}
