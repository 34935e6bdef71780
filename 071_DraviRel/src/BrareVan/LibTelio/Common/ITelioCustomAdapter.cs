/*
 * Adapter supplied by the caller: it answers WireGuard UAPI commands and starts and stops when
 * asked.
 */
using BrareVan.LibTelio.Entities;

namespace BrareVan.LibTelio.Common;

public interface ITelioCustomAdapter
{
    WgResponse SendUapiCmd(WgCmd cmd);
    void Start();
    void Stop();
}
