/*
 * Declares one method that acquires and returns a driver handle.
 */
namespace BrareVan.Liberation.NDivert.DriverManagement.Abstractions
{
    internal interface IDriverManager
    {
        DriverSafeHandle AcquireDriver();
    }
}
