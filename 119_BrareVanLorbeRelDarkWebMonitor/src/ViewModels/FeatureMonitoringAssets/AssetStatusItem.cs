/*
 * Presents one asset type's status for data binding. Counts come in through Update, which asks an
 * IAssetTextProvider for the verified and pending text, the title and the automation ids, and
 * stores them in properties that raise change notifications. Each setter compares with the stored
 * value first (ordinally for strings), so repeating Update with unchanged data raises no
 * notifications. The asset type is fixed at construction.
 */
using System;

using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

using Caliburn.Micro;

using Microsoft.Extensions.Logging;

#nullable enable

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

internal class AssetStatusItem : PropertyChangedBase
{
    /// <summary>
    /// Stays null when the counts carry no pending value; GetPendingText gives a different result
    /// for null than for zero.
    /// </summary>
    private int? _pendingCount;
    private string _verifiedStatus;
    private string _pendingStatus;
    private string _assetTitle;
    private string _verifiedStatusAutomationId;
    private string _pendingStatusAutomationId;

    public AssetStatusItem(AssetType assetType)
    {
        AssetType = assetType;
        // Only the automation ids get an empty starting value; the status and title strings stay
        // unset until Update runs.
        _verifiedStatusAutomationId = string.Empty;
        _pendingStatusAutomationId = string.Empty;
    }

    public AssetType AssetType { get; }

    public int? PendingCount
    {
        get => _pendingCount;
        private set
        {
            if (_pendingCount == value)
            {
                return;
            }

            _pendingCount = value;
            NotifyOfPropertyChange(nameof(PendingCount));
        }
    }

    public string VerifiedStatus
    {
        get => _verifiedStatus;
        set
        {
            if (string.Equals(_verifiedStatus, value, StringComparison.Ordinal))
            {
                return;
            }

            _verifiedStatus = value;
            NotifyOfPropertyChange(nameof(VerifiedStatus));
        }
    }

    public string PendingStatus
    {
        get => _pendingStatus;
        set
        {
            if (string.Equals(_pendingStatus, value, StringComparison.Ordinal))
            {
                return;
            }

            _pendingStatus = value;
            NotifyOfPropertyChange(nameof(PendingStatus));
        }
    }

    public string AssetTitle
    {
        get => _assetTitle;
        set
        {
            if (string.Equals(_assetTitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _assetTitle = value;
            NotifyOfPropertyChange(nameof(AssetTitle));
        }
    }

    public string VerifiedStatusAutomationId
    {
        get => _verifiedStatusAutomationId;
        set
        {
            if (string.Equals(_verifiedStatusAutomationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _verifiedStatusAutomationId = value;
            NotifyOfPropertyChange(nameof(VerifiedStatusAutomationId));
        }
    }

    public string PendingStatusAutomationId
    {
        get => _pendingStatusAutomationId;
        set
        {
            if (string.Equals(_pendingStatusAutomationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _pendingStatusAutomationId = value;
            NotifyOfPropertyChange(nameof(PendingStatusAutomationId));
        }
    }

    /// <summary>
    /// Example: counts of (3, null) set PendingCount to null, log verified 3 with pending null, and
    /// pass 3 and null to the provider, whose results decide what each label shows.
    /// </summary>
    public void Update(AssetCounts counts, IAssetTextProvider textProvider, ILogger logger, LeaksUpdateEventSource source)
    {
        int verified = counts.Verified;
        // PendingCount is set before logging and before the pending text is built, so both use the
        // new value rather than the previous one.
        PendingCount = counts.Pending;

        logger.LogDebug("Resolved {asset} status. Verified: {verified}, Pending: {pending}, source: {source}", AssetType, verified, PendingCount, source);

        VerifiedStatus = textProvider.GetVerifiedText(verified);
        PendingStatus = textProvider.GetPendingText(PendingCount);
        // Title and automation ids depend only on AssetType, so after the first Update these
        // setters normally find the value unchanged and raise nothing.
        AssetTitle = textProvider.GetTitle(AssetType);
        VerifiedStatusAutomationId = textProvider.GetVerifiedTextAutomationId(AssetType);
        PendingStatusAutomationId = textProvider.GetPendingTextAutomationId(AssetType);
    }
}
