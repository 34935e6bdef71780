/*
 * Bindable list entry for one pause option, holding a localized label, a duration and optional
 * left and right icon settings for the list control. Each setter compares the new value with the
 * stored one and raises a property-change notification only when they differ. Assigning the same
 * value again therefore causes no UI refresh. ToString returns the label, so any control that
 * shows an item through its string form displays Text.
 */
using System;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;

public class ThreatProtectionPauseButtonEntry : PropertyChangedBase, IListEntry
{
    /// <summary>
    /// Starts empty rather than null, so Text and ToString return a non-null string until a caller
    /// assigns null explicitly.
    /// </summary>
    private string _text = string.Empty;
    private int _duration;
    private bool _showLeftIcon;
    private bool _showRightIcon;
    private IconTypes _leftIconType;
    private FlagType _leftFlagIconType;
    private IconTypes _rightIconType;

    /// <summary>
    /// The translation key is resolved to a string once, here, and stored; later reads of Text
    /// return that stored string and do not look the key up again.
    /// </summary>
    public ThreatProtectionPauseButtonEntry(ThreatProtectionTranslationKeys translationKey, int duration)
    {
        Duration = duration;
        Text = translationKey.GetEnumValue();
    }

    public string Text
    {
        get => _text;

        set
        {
            // Ordinal comparison, so a value that differs only in letter case still counts as a
            // change and raises a notification.
            if (string.Equals(_text, value, StringComparison.Ordinal))
            {
                return;
            }

            _text = value;
            NotifyOfPropertyChange(nameof(Text));
        }
    }

    public int Duration
    {
        get => _duration;

        set
        {
            // Duration is a plain int with no range check; zero or negative values are stored and
            // announced like any other.
            if (_duration == value)
            {
                return;
            }

            _duration = value;
            NotifyOfPropertyChange(nameof(Duration));
        }
    }

    public bool ShowLeftIcon
    {
        get => _showLeftIcon;

        set
        {
            if (_showLeftIcon == value)
            {
                return;
            }

            _showLeftIcon = value;
            NotifyOfPropertyChange(nameof(ShowLeftIcon));
        }
    }

    public bool ShowRightIcon
    {
        get => _showRightIcon;

        set
        {
            if (_showRightIcon == value)
            {
                return;
            }

            _showRightIcon = value;
            NotifyOfPropertyChange(nameof(ShowRightIcon));
        }
    }

    public IconTypes LeftIconType
    {
        get => _leftIconType;

        set
        {
            if (_leftIconType == value)
            {
                return;
            }

            _leftIconType = value;
            NotifyOfPropertyChange(nameof(LeftIconType));
        }
    }

    public FlagType LeftFlagIconType
    {
        get => _leftFlagIconType;

        set
        {
            if (_leftFlagIconType == value)
            {
                return;
            }

            _leftFlagIconType = value;
            NotifyOfPropertyChange(nameof(LeftFlagIconType));
        }
    }

    public IconTypes RightIconType
    {
        get => _rightIconType;

        set
        {
            if (_rightIconType == value)
            {
                return;
            }

            _rightIconType = value;
            NotifyOfPropertyChange(nameof(RightIconType));
        }
    }

    /// <summary>
    /// Returns the label, not the duration, so two entries with the same text but different
    /// durations print identically.
    /// </summary>
    public override string ToString()
    {
        return Text;
    }
}
