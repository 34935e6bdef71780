/*
 * A multi-binding converter that turns a notification state and a bool flag into a badge State.
 * values[0] must be the state and values[1] the bool. Fewer values or other types return
 * UnsetValue, which leaves the binding on its fallback.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalsaFen.Controls.Controls;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class NotificationStateToIconConverter : IMultiValueConverter
{
    public object Convert(
        object[] values,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        if (values == null || values.Length < 2)
        {
            return DependencyProperty.UnsetValue;
        }

        if (values[0] is not DalroFenInAppNotificationState notificationState ||
            values[1] is not bool enabled)
        {
            return DependencyProperty.UnsetValue;
        }

        // When the flag is true, the muted mapping is used. For example, Warning with true gives
        // Neutral and with false gives Caution, while Success with true gives Default.
        return enabled ? ToBadgeStateNeutral(notificationState) : ToBadgeState(notificationState);
    }

    private static State ToBadgeState(DalroFenInAppNotificationState notificationState)
    {
        switch (notificationState)
        {
            case DalroFenInAppNotificationState.Success:
                return State.Success;
            case DalroFenInAppNotificationState.Warning:
                return State.Caution;
            case DalroFenInAppNotificationState.Error:
                return State.Error;
            case DalroFenInAppNotificationState.None:
            // None and any value outside the enum both map to Default.
            default:
            {
                return State.Default;
            }
        }
    }

    /// <summary>
    /// Only Warning stands out in this mapping. Every other state is shown as Default.
    /// </summary>
    private static State ToBadgeStateNeutral(DalroFenInAppNotificationState notificationState)
    {
        switch (notificationState)
        {
            case DalroFenInAppNotificationState.Success:
                return State.Default;
            case DalroFenInAppNotificationState.Warning:
                return State.Neutral;
            case DalroFenInAppNotificationState.Error:
                return State.Default;
            case DalroFenInAppNotificationState.None:
            default:
            {
                return State.Default;
            }
        }
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        CultureInfo culture)
    {
        // Binding back always throws, so this converter must be used in one-way bindings only.
        throw new NotImplementedException();
    }
}
