/*
 * Stores server IP addresses: replace the set, read all or a count, or clear it.
 */
using System.Net;

namespace LorbeRel.Service.Meshnet;

public interface IDerpServersRepository
{
    void SetDerpServers(IPAddress[] derpServers);
    IPAddress[] GetAll();
    IPAddress[] Get(int count);
    void CleanDerpServers();
}
