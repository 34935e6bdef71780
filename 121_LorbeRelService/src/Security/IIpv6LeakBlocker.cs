/*
 * Contract for switching IPv6 on or off by a bool flag.
 */
namespace LorbeRel.Service.Security;

public interface IIpv6LeakBlocker
{
    void ToggleIPv6(bool enable);
}
