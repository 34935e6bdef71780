/*
 * Keeps the last picked server id and the backup server ids, which two commands on the
 * ICommandTarget set, and returns both as RetryServersIds when the GetRetryServersIds query is
 * asked. The constructor registers all three handlers and Dispose removes them, so the instance
 * answers only between the two calls. Each command replaces its field as a whole.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

namespace BrareVan.LorbeRel.LegacyConnection.Services;

public class BackupRetryServersManager : IDisposable
{
    private readonly ICommandTarget _commandTarget;
    private readonly IQuery _query;
    /// <summary>
    /// Starts as an empty array, so a query made before SetBackupServersIds arrives gets an empty
    /// list instead of null.
    /// </summary>
    private int[] _backupServersIds = [];
    private int? _lastPickedServerId = null;

    public BackupRetryServersManager(ICommandTarget commandTarget,
        IQuery query)
    {
        _commandTarget = commandTarget;
        _query = query;

        _commandTarget.Add<SetBackupServersIds>(SetBackupServersIdsHandler);
        _commandTarget.Add<SetLastPickedServerId>(SetLastPickedServerIdHandler);
        _query.TryRegister<GetRetryServersIds, RetryServersIds>(GetRetryServersIdsHandler);
    }

    private Task SetBackupServersIdsHandler(SetBackupServersIds arg, CancellationToken ct)
    {
        _backupServersIds = arg.BackupServerIds;
        return Task.CompletedTask;
    }

    private Task SetLastPickedServerIdHandler(SetLastPickedServerId arg, CancellationToken ct)
    {
        _lastPickedServerId = arg.LastPickedServerId;
        return Task.CompletedTask;
    }

    private Task<RetryServersIds> GetRetryServersIdsHandler(GetRetryServersIds c)
    {
        // Builds a new result from the current field values on each query, with no caching.
        return Task.FromResult(new RetryServersIds(_lastPickedServerId, _backupServersIds));
    }

    public void Dispose()
    {
        // Removes handlers by message type, in the same order the constructor added them.
        _commandTarget.Remove<SetBackupServersIds>();
        _commandTarget.Remove<SetLastPickedServerId>();
        _query.Unregister<GetRetryServersIds, RetryServersIds>();
    }
}
