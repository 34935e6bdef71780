/*
 * Declares one method that returns a driver safe handle.
 */
namespace BrareVan.Liberation.NDivert.DriverManagement.Abstractions
{
    internal interface IDriverAcquirer
    {
        DriverSafeHandle ResilientlyAcquireDriverHandle();
    }
}
