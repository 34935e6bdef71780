/*
 * Keeps product status fresh while a user is logged in. Login starts a periodic task that runs
 * UpdateUserProductStatus on a 30-minute initial interval. Each resulting UserProductsUpdated
 * event then sets the interval to the status's ExpiresIn, and logout stops and disposes the task.
 * A UserProductUpdateRequested event runs an update immediately, outside the schedule.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;


namespace BrareVan.LorbeRel.Products.UserProducts;

internal class UserProductStatusInitiator : IOnUserChange,
    IEventHandler<UserProductsUpdated>,
    IEventHandler<UserProductUpdateRequested>,
    IDisposable
{
    /// <summary>
    /// Used only until the first UserProductsUpdated event replaces the interval with ExpiresIn.
    /// </summary>
    private static readonly TimeSpan ProductsStatusInitialExpiration = TimeSpan.FromMinutes(30);

    private IUserProductStatusChecker _userProductStatusChecker;
    private IPeriodicTaskFactory _periodicTaskFactory;
    private ILogger<UserProductStatusInitiator> _logger;
    private IPeriodicTask? _periodicTask;

    public UserProductStatusInitiator(
        IUserProductStatusChecker userProductStatusChecker,
        IPeriodicTaskFactory periodicTaskFactory,
        ILogger<UserProductStatusInitiator> logger)
    {
        _userProductStatusChecker = userProductStatusChecker;
        _periodicTaskFactory = periodicTaskFactory;
        _logger = logger;
    }

    private void StartPeriodicJob()
    {
        _periodicTask = _periodicTaskFactory.Create(ProductsStatusInitialExpiration);
        _periodicTask.Start(_userProductStatusChecker.UpdateUserProductStatus, true);
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Setting new interval({Interval}) for periodic task({Task})",
            notification.UserProductStatus.ExpiresIn,
            _periodicTask?.ToString());
        // Before the first login the task is null and the new interval is ignored.
        _periodicTask?.SetInterval(notification.UserProductStatus.ExpiresIn);
        return Task.CompletedTask;
    }

    public Task Handle(UserProductUpdateRequested notification, CancellationToken cancellationToken)
    {
        // Runs the update directly with the handler's token, independent of the periodic task's
        // timing.
        return _userProductStatusChecker.UpdateUserProductStatus(cancellationToken);
    }

    public void Dispose()
    {
        _periodicTask?.Stop();
        _periodicTask?.Dispose();
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            StartPeriodicJob();
        }
        else
        {
            // Logout reuses Dispose to stop the job; the field keeps its reference until the next
            // login creates a new task.
            Dispose();
        }

        return Task.CompletedTask;
    }
}
