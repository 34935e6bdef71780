/*
 * Tracks the user's bundle and, for the Vpn bundle only, whether the subscription is billed
 * through the app store. On each UserProductsUpdated event, Handle cancels any earlier run, resets
 * the state, records the bundle and then fetches purchases, retrying for up to five minutes. From
 * those purchases it picks one subscription's payment provider and sets the app-billed flag from
 * it. The shared cancellation token source lets only the newest run write a result. A user change
 * or Dispose cancels that run and, on user change, resets the state to defaults.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Subscriptions;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserData;
using Subscription = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Subscriptions.Subscription;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal class UserBundleStatusChecker : IEventHandler<UserProductsUpdated>, IOnUserChange, IDisposable
{
    /// <summary>
    /// Matched as a case-insensitive substring, so "Store" or any provider name containing it
    /// counts as app billing, while a null provider gives false.
    /// </summary>
    private const string AppBillingProvider = "store";

    /// <summary>
    /// Total budget for GetPurchases, counted from its first call; a retry whose wait would end
    /// past it is not attempted.
    /// </summary>
    private static readonly TimeSpan _purchasesTimeout = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Shared by Handle, OnUserChanged and Dispose, and only swapped through Interlocked.Exchange,
    /// so each source is taken out, cancelled and disposed by one caller.
    /// </summary>
    private CancellationTokenSource? _currentRequest;
    private readonly IUserPurchasesProvider _userPurchasesProvider;
    private readonly IUserBundleStateSetter _userBundleStateSetter;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<UserBundleStatusChecker> _logger;

    public UserBundleStatusChecker(IUserPurchasesProvider userPurchasesProvider, IUserBundleStateSetter userBundleStateSetter,
        TimeProvider timeProvider, ILogger<UserBundleStatusChecker> logger)
    {
        _userPurchasesProvider = userPurchasesProvider;
        _userBundleStateSetter = userBundleStateSetter;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public async Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        var bundle = notification.UserProductStatus.Bundle;
        // Taken before any state write, so the earlier run is cancelled before this run resets the
        // state it would otherwise overwrite.
        var requestToken = await CancelCurrentAndStartNewProcess().ConfigureAwait(false);

        // Reset before resolving to avoid overlapping results from previous event emissions.
        _userBundleStateSetter.ResetToDefaults();
        // The bundle is set for every event; non-Vpn bundles return next and keep the default
        // app-billed value from ResetToDefaults.
        _userBundleStateSetter.SetBundle(bundle);

        if (bundle != UserProductBundle.Vpn)
        {
            _logger.LogDebug("No need to resolve billing provider for {Bundle} bundle", bundle);
            return;
        }

        var billingProvider = await ResolveBillingProvider(requestToken).ConfigureAwait(false);
        // ResolveBillingProvider turns cancellation into a null result, so without this check a
        // superseded run would write false over the newer state.
        if (requestToken.IsCancellationRequested)
        {
            _logger.LogDebug("Discarding resolved billing provider because the state changed while resolving");
            return;
        }

        var isAppBilled = billingProvider?.Contains(AppBillingProvider, StringComparison.OrdinalIgnoreCase) == true;
        _logger.LogInformation("Resolved billing provider: {Provider}, IsAppBilled: {IsAppBilled}",
            billingProvider, isAppBilled);
        _userBundleStateSetter.SetIsAppBilled(isAppBilled);
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        _logger.LogDebug("User changed, resetting user bundle state to default values");
        // Cancelling before the reset makes a running resolution skip SetIsAppBilled if it has not
        // yet checked its token.
        CancelRequest();
        _userBundleStateSetter.ResetToDefaults();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        CancelRequest();
    }

    // Only the most recent resolution is allowed to report a result; any in-flight one is cancelled.
    private async Task<CancellationToken> CancelCurrentAndStartNewProcess()
    {
        var newCancellationTokenSource = new CancellationTokenSource();
        // The new source is installed before the old one is cancelled, so any later call only ever
        // sees the newest source.
        var previousRequest = Interlocked.Exchange(ref _currentRequest, newCancellationTokenSource);
        if (previousRequest is null)
        {
            return newCancellationTokenSource.Token;
        }

        // Awaiting CancelAsync lets callbacks registered on the old token finish before the source
        // is disposed.
        await previousRequest.CancelAsync().ConfigureAwait(false);
        previousRequest.Dispose();

        return newCancellationTokenSource.Token;
    }

    // Returns the payment provider of the best matching active or paused subscription. Returns
    // null while the purchases are not resolved, or when no such subscription exists.
    private async Task<string?> ResolveBillingProvider(CancellationToken cancellationToken)
    {
        try
        {
            var result = await GetPurchases(cancellationToken).ConfigureAwait(false);
            // Not ready means retrying stopped, either at the deadline or because the provider no
            // longer asked to retry, without usable purchases.
            if (!result.IsReady)
            {
                _logger.LogWarning("User purchases did not become ready within {Timeout}, the billing provider is unresolved",
                    _purchasesTimeout);
                return null;
            }
            return ResolveMostRecentProvider(result.Purchases);
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            _logger.LogDebug("Stopped resolving the billing provider because the state changed");
            return null;
        }
        catch (Exception exception)
        {
            _logger.LogWarning(exception, "Failed to resolve the billing provider");
            return null;
        }
    }

    // Retries while the provider asks for it, as long as the next attempt fits before the deadline.
    private async Task<UserPurchasesResult> GetPurchases(CancellationToken cancellationToken)
    {
        // Example with RetryAfter of 2 minutes: calls at 0, about 2 and about 4 minutes; at 4
        // minutes 4+2=6 exceeds the 5-minute deadline, so the fourth result is never requested and
        // the third is returned.
        var deadline = _timeProvider.GetUtcNow() + _purchasesTimeout;
        var result = await _userPurchasesProvider.GetUserPurchases(cancellationToken).ConfigureAwait(false);
        while (result.ShouldRetry && _timeProvider.GetUtcNow() + result.RetryAfter <= deadline)
        {
            _logger.LogInformation("User purchases are not ready, waiting {Wait} before retrying", result.RetryAfter);
            // The delay and the deadline both read the same TimeProvider, so the wait and the
            // deadline check advance on one clock.
            await Task.Delay(result.RetryAfter, _timeProvider, cancellationToken).ConfigureAwait(false);
            result = await _userPurchasesProvider.GetUserPurchases(cancellationToken).ConfigureAwait(false);
        }

        return result;
    }

    // A live subscription wins over a paused one; among subscriptions in the same state, one with a
    // payment wins, then the one with the most recently created payment.
    private static string? ResolveMostRecentProvider(Purchase[] purchases)
    {
        // Example: an active subscription with no matching payment outranks a paused one with a
        // recent payment, so the result is null. No candidates at all give a default tuple whose
        // Payment is null, so null as well.
        return purchases.SelectMany(purchase => purchase.Subscriptions
                .Where(subscription => subscription.Status is SubscriptionStatus.Active or SubscriptionStatus.Paused)
                .Select(subscription => (subscription.Status, Payment: MostRecentPayment(purchase, subscription))))
            .OrderByDescending(candidate => candidate.Status == SubscriptionStatus.Active)
            .ThenByDescending(candidate => candidate.Payment is not null)
            .ThenByDescending(candidate => candidate.Payment?.CreatedAt ?? DateTime.MinValue)
            .FirstOrDefault()
            .Payment?.Provider;
    }

    private static Payment? MostRecentPayment(Purchase purchase, Subscription subscription)
    {
        // A subscription without an Id matches no payment, and payments without CreatedAt rank as
        // the earliest possible time.
        return purchase.Payments
            .Where(payment => subscription.Id is not null && payment.SubscriptionId == subscription.Id)
            .ToArray()
            .MaxBy(payment => payment.CreatedAt ?? DateTime.MinValue);
    }

    private void CancelRequest()
    {
        // Swapping in null makes a later Handle see no previous source and start fresh, and keeps
        // OnUserChanged and Dispose from both cancelling one source.
        var currentRequest = Interlocked.Exchange(ref _currentRequest, null);
        currentRequest?.Cancel();
        currentRequest?.Dispose();
    }
}
