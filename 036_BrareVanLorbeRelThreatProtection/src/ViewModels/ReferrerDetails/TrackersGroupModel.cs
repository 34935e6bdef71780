/*
 * Holds one bindable group of detected tracker URLs under a key and a display name, with an
 * expanded flag. Each setter raises a change notification only when the value actually differs.
 * Strings are compared ordinally, so a change in letter case counts as a change.
 */
using System;
using System.Collections.ObjectModel;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ReferrerDetails;

public class TrackersGroupModel : PropertyChangedBase
{
    /// <summary>
    /// This field has no initialiser; the required modifier on GroupKey forces object initialisers
    /// to set it.
    /// </summary>
    private string _groupKey;
    private string _groupName = string.Empty;
    /// <summary>
    /// Groups start expanded.
    /// </summary>
    private bool _groupExpanded = true;
    private ObservableCollection<DetectedUrl> _trackers = [];

    public required string GroupKey
    {
        get => _groupKey;
        set
        {
            if (string.Equals(_groupKey, value, StringComparison.Ordinal))
            {
                return;
            }

            _groupKey = value;
            NotifyOfPropertyChange(nameof(GroupKey));
        }
    }

    public string GroupName
    {
        get => _groupName;
        set
        {
            if (string.Equals(_groupName, value, StringComparison.Ordinal))
            {
                return;
            }

            _groupName = value;
            NotifyOfPropertyChange(nameof(GroupName));
        }
    }

    public bool GroupExpanded
    {
        get => _groupExpanded;
        set
        {
            if (_groupExpanded == value)
            {
                return;
            }

            _groupExpanded = value;
            NotifyOfPropertyChange(nameof(GroupExpanded));
        }
    }

    public ObservableCollection<DetectedUrl> Trackers
    {
        get => _trackers;
        set
        {
            // ObservableCollection does not override Equals, so assigning a different collection
            // instance notifies even when it holds the same items. Items added to the current
            // collection do not raise a Trackers notification.
            if (Equals(_trackers, value))
            {
                return;
            }

            _trackers = value;
            NotifyOfPropertyChange(nameof(Trackers));
        }
    }
}
