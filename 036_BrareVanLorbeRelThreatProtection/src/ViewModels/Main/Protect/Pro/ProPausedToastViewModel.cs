/*
 * Shows a paused-protection toast whose heading counts down from the pause timer. The constructor
 * subscribes to the timer's PropertyChanged, and each TimeLeft change re-raises Heading so the
 * view reads it again. Dispose removes that subscription, so the timer no longer holds a reference
 * to this object.
 */
using System;
using System.ComponentModel;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public sealed class ProPausedToastViewModel : PropertyChangedBase, IDisposable
{
    private readonly IProPauseTimer _timer;

    public ProPausedToastViewModel(IProPauseTimer timer)
    {
        _timer = timer;

        _timer.PropertyChanged += HandleTimerPropertyChanged;
    }

    public string Heading => string.Format(
        ThreatProtectionTranslationKeys.ProtectStatusCardPausedToastHeading.GetEnumValue(),
        FormatTimeLeft(_timer.TimeLeft));

    private void HandleTimerPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IProPauseTimer.TimeLeft))
        {
            NotifyOfPropertyChange(nameof(Heading));
        }
    }

    /// <summary>
    /// Hours appear only when at least one whole hour is left, and they come from the floored total
    /// so days fold into hours. For example, 1h 5m 3s gives "01:05:03", 26h gives "26:00:00" and
    /// 45s gives "00:45".
    /// </summary>
    internal static string FormatTimeLeft(TimeSpan timeLeft)
    {
        if (Math.Floor(timeLeft.TotalHours) > 0)
        {
            return $"{Math.Floor(timeLeft.TotalHours):00}:{timeLeft.Minutes:00}:{timeLeft.Seconds:00}";
        }

        return $"{timeLeft.Minutes:00}:{timeLeft.Seconds:00}";
    }

    /// <summary>
    /// The alt text nests the same heading template inside the alt-text template, but it formats
    /// the time with ConvertToTimeText rather than FormatTimeLeft.
    /// </summary>
    public override string ToString() =>
        string.Format(
            ThreatProtectionTranslationKeys.ThreatProtectionProtectProPausedToastAltText.GetEnumValue(),
            string.Format(
                ThreatProtectionTranslationKeys.ProtectStatusCardPausedToastHeading.GetEnumValue(),
                _timer.TimeLeft.ConvertToTimeText()));

    public void Dispose()
    {
        _timer.PropertyChanged -= HandleTimerPropertyChanged;
    }
}
