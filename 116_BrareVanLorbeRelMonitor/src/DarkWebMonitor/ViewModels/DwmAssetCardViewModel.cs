/*
 * Holds one dashboard card's state for a single asset type. Metadata and the localized label come
 * from the asset type at construction. The card's command is built by a delegate that receives the
 * card itself, so the owner can route clicks back together with the card. Update recomputes the
 * verified count, the pending text and the Locked, NotMonitored or Monitored state from a summary
 * and an entitlement flag. RefreshLabel re-reads the label after a language change. Only
 * IsOpeningAssetManagement has a public setter, for the owning dashboard.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels;

/// <summary>
/// Represents one asset category card on the dark web monitoring dashboard.
/// </summary>
internal class DwmAssetCardViewModel : PropertyChangedBase
{
    public DwmAssetCardViewModel(AssetType assetType, Func<DwmAssetCardViewModel, ICommand> createCardCommand)
    {
        AssetType = assetType;
        Metadata = assetType.ToCardMetadata();
        Label = Metadata.LabelKey.GetEnumValue();
        // Called last, after AssetType and Metadata are set, so the delegate may read them from
        // the card it receives.
        CardCommand = createCardCommand(this);
    }

    public AssetType AssetType { get; }

    public DwmAssetCardMetadata Metadata { get; }

    public ICommand CardCommand { get; }

    private string? _label;
    public string? Label
    {
        get => _label;
        private set
        {
            if (string.Equals(_label, value, StringComparison.Ordinal))
            {
                return;
            }

            _label = value;
            NotifyOfPropertyChange(nameof(Label));
        }
    }

    private DwmAssetCardState _state;
    public DwmAssetCardState State
    {
        get => _state;
        private set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    private int _monitoredCount;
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
            NotifyOfPropertyChange(nameof(MonitoredCount));
        }
    }

    private string? _pendingStatus;
    public string? PendingStatus
    {
        get => _pendingStatus;
        private set
        {
            if (string.Equals(_pendingStatus, value, StringComparison.Ordinal))
            {
                return;
            }

            _pendingStatus = value;
            NotifyOfPropertyChange(nameof(PendingStatus));
        }
    }

    private bool _hasPendingAssets;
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
            NotifyOfPropertyChange(nameof(HasPendingAssets));
        }
    }

    private bool _isOpeningAssetManagement;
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
            NotifyOfPropertyChange(nameof(IsOpeningAssetManagement));
        }
    }

    public void Update(MonitorSummary summary, bool isEntitled)
    {
        // A card without entitlement uses empty counts, so its displayed count and pending text
        // come from AssetCounts.Empty rather than from the summary.
        AssetCounts counts = isEntitled
            ? AssetTypeExtensions.ToAssetCounts(AssetType, summary)
            : AssetCounts.Empty;

        MonitoredCount = counts.Verified;
        // Pending is a nullable int. With a value, for example 2, the translated pending text is
        // formatted with 2 and trimmed. With no value, or when the formatted value is null, the
        // null-conditional chain yields null.
        PendingStatus = counts.Pending is int pending
            ? DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementPendingAssetStatusText
                .GetFormattedValueOrNull(pending)?
                .Trim()
            : null;
        // Derived from the text, not from the count, so the pending indicator hides whenever no
        // text could be produced.
        HasPendingAssets = PendingStatus is not null;
        State = ResolveState(isEntitled, counts.Verified);
    }

    public void RefreshLabel()
    {
        Label = Metadata.LabelKey.GetEnumValue();
    }

    /// <summary>
    /// Worked cases: not entitled gives Locked whatever the count; entitled with 0 verified gives
    /// NotMonitored; entitled with 3 verified gives Monitored. Pending assets never change the
    /// state.
    /// </summary>
    private static DwmAssetCardState ResolveState(bool isEntitled, int monitoredCount)
    {
        if (!isEntitled)
        {
            return DwmAssetCardState.Locked;
        }

        return monitoredCount == 0
            ? DwmAssetCardState.NotMonitored
            : DwmAssetCardState.Monitored;
    }
}
