/*
 * Holds the display state of one asset card. The asset type, its metadata, the label and the click
 * command are fixed at construction. Each Update call turns a monitoring summary and an
 * entitlement flag into a verified count, an optional localized pending-status line and a card
 * state. Every setter returns early on an equal value, so bound views are notified only on real
 * changes. RefreshLabel re-reads the label from its localization key. IsOpeningAssetManagement is
 * the only public setter and is set from outside while a URL is being opened.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Extensions;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Monitor.ViewModels;

internal class AssetCardViewModel : PropertyChangedBase
{
    private string _label;
    private AssetCardState _state;
    private int _monitoredCount;
    private string _pendingStatus;
    private bool _hasPendingAssets;
    private bool _isOpeningAssetManagement;

    public AssetCardViewModel(AssetType assetType, Func<AssetCardViewModel, ICommand> createCardCommand)
    {
        AssetType = assetType;
        Metadata = assetType.ToCardMetadata();
        Label = Metadata.LabelKey.GetEnumValue();
        // The factory receives this instance so the command can read the card's state at click
        // time; it runs last, after Metadata and Label are set.
        CardCommand = createCardCommand(this);
    }

    public AssetType AssetType { get; }
    public AssetCardMetadata Metadata { get; }
    public ICommand CardCommand { get; }

    public string Label
    {
        get => _label;
        private set
        {
            if (string.Equals(_label, value, StringComparison.Ordinal))
            {
                return;
            }
            _label = value;
            NotifyOfPropertyChange();
        }
    }

    public AssetCardState State
    {
        get => _state;
        private set
        {
            if (_state == value)
            {
                return;
            }
            _state = value;
            NotifyOfPropertyChange();
        }
    }

    public int MonitoredCount
    {
        get => _monitoredCount;
        private set
        {
            if (_monitoredCount == value)
            {
                return;
            }
            _monitoredCount = value;
            NotifyOfPropertyChange();
        }
    }

    public string PendingStatus
    {
        get => _pendingStatus;
        private set
        {
            if (string.Equals(_pendingStatus, value, StringComparison.Ordinal))
            {
                return;
            }
            _pendingStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public bool HasPendingAssets
    {
        get => _hasPendingAssets;
        private set
        {
            if (_hasPendingAssets == value)
            {
                return;
            }
            _hasPendingAssets = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsOpeningAssetManagement
    {
        get => _isOpeningAssetManagement;
        set
        {
            if (_isOpeningAssetManagement == value)
            {
                return;
            }
            _isOpeningAssetManagement = value;
            NotifyOfPropertyChange();
        }
    }

    public void Update(MonitorSummary summary, bool isEntitled)
    {
        // Without entitlement the counts are AssetCounts.Empty instead of the summary's, so a
        // locked card shows no monitoring data.
        var counts = isEntitled ? AssetType.ToAssetCounts(summary) : AssetCounts.Empty;

        MonitoredCount = counts.Verified;
        // Pending is nullable: a value is formatted into the localized pending text and trimmed,
        // while a missing value or a null formatting result leaves PendingStatus null.
        PendingStatus = counts.Pending is { } pending
            ? MonitorTranslationKeys.DarkWebMonitorAssetManagementPendingAssetStatusText.GetFormattedValueOrNull(pending)?.Trim()
            : null;
        // Derived from PendingStatus rather than from the counts, so a pending count whose text
        // formats to null still hides the pending line.
        HasPendingAssets = PendingStatus != null;
        // State is set last, after the count it is derived from.
        State = ResolveState(isEntitled, counts.Verified);
    }

    public void RefreshLabel()
    {
        Label = Metadata.LabelKey.GetEnumValue();
    }

    /// <summary>
    /// Entitlement decides first: not entitled is Locked whatever the count; entitled with 0
    /// verified is NotMonitored; entitled with any other count, e.g. 2, is Monitored.
    /// </summary>
    private static AssetCardState ResolveState(bool isEntitled, int monitoredCount)
        => (isEntitled, monitoredCount) switch
        {
            (false, _) => AssetCardState.Locked,
            (_, 0) => AssetCardState.NotMonitored,
            _ => AssetCardState.Monitored,
        };
}
