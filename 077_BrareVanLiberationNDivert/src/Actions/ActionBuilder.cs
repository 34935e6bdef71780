using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;

namespace BrareVan.Liberation.NDivert.Actions;

internal class ActionBuilder(ITransactionControl transactionControl, IDriverManager driverManager, ILogger<ActionBuilder> logger)
    : IActionBuilder
{
    // One lock for all transactions and actions, so only one of them uses the driver at a time.
    private readonly object _actionLock = new();

    public Transaction CreateTransaction() => new(logger, transactionControl, driverManager, _actionLock);

    public NDivertAction CreateAction() => new(driverManager, _actionLock);
}
