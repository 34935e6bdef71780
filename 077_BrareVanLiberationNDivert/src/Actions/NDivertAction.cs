using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;

namespace BrareVan.Liberation.NDivert.Actions;

/// <summary>
/// A single query on the driver, outside a transaction, under the same lock as transactions.
/// </summary>
internal class NDivertAction(IDriverManager driverManager, object actionLock)
{
    public T? Execute<T>(Func<DriverSafeHandle, T?> action)
    {
        lock (actionLock)
        {
            using var driverHandle = driverManager.AcquireDriver();
            return DriverOperationWrapper.ProcessOnDriver(driverHandle, action);
        }
    }
}
