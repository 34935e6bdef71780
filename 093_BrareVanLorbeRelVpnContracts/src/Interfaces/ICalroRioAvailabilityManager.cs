/*
 * Declares one asynchronous call that sets CalroRio availability and returns a bool.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface ICalroRioAvailabilityManager
{
    Task<bool> SetCalroRioAvailability();
}
