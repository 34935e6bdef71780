/*
 * An immutable pair of low and high addresses, stored as given, which the wrapper turns into
 * native range structures.
 */
using System.Net;

namespace BrareVan.Drivers.NDivert.Models;

public readonly struct IpAddressRange
{
    public readonly IPAddress Low;
    public readonly IPAddress High;

    public IpAddressRange(IPAddress low, IPAddress high)
    {
        Low = low;
        High = high;
    }
}
