/*
 * Holds a tab icon's observable state; each setter raises a change notification only when the new
 * value differs from the current one.
 */
using Caliburn.Micro;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public class MainZoneViewState : PropertyChangedBase
{
    private IconTypes _iconType;
    /// <summary>
    /// A new instance starts in State.Default and available, with the default icon type and a null
    /// tooltip.
    /// </summary>
    private State _state = State.Default;
    private bool _available = true;
    private string _toolTipText;

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            // Skipping equal values prevents redundant notifications, which both decorators would
            // otherwise relay further.
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange(nameof(IconType));
        }
    }

    public State State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public bool Available
    {
        get => _available;
        set
        {
            if (_available == value)
            {
                return;
            }

            _available = value;
            NotifyOfPropertyChange(nameof(Available));
        }
    }

    public string ToolTipText
    {
        get => _toolTipText;
        set
        {
            // Ordinal equality treats null and empty as different, so changing a null tooltip to
            // an empty string still raises a notification.
            if (string.Equals(_toolTipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _toolTipText = value;
            NotifyOfPropertyChange(nameof(ToolTipText));
        }
    }
}
