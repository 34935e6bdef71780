/*
 * Formats a TimeSpan's hours and minutes with caller-supplied unit labels, leaving out any part
 * that is zero.
 */
using System;
using System.Text;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

public static class PauseAltTextExtensions
{
    public static string ToPauseAltTextString(this TimeSpan pauseTime, string hoursAltText, string minutesAltText)
    {
        var sb = new StringBuilder();
        // Hours is the 0–23 component, so days drop out: 26h 5m gives 2 and 5. A zero span gives
        // an empty string.
        if (pauseTime.Hours != 0)
        {
            sb.Append(pauseTime.Hours).Append(' ').Append(hoursAltText).Append(' ');
        }

        if (pauseTime.Minutes != 0)
        {
            sb.Append(pauseTime.Minutes).Append(' ').Append(minutesAltText);
        }

        return sb.ToString();
    }
}
