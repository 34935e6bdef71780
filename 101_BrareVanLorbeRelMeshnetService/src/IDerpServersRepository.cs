/*
 * Contract for storing, clearing and reading back DERP server addresses, either all or a given
 * count.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IDerpServersRepository
{
    void SetDerpServers(IPAddress[] derpServers);

    IPAddress[] GetAll();

    IPAddress[] Get(int count);

    void CleanDerpServers();
}
