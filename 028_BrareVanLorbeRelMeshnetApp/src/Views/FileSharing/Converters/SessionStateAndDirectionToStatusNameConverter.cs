/*
 * Turns a transfer direction and a session status, bound as two values, into a localized status
 * label for a file transfer card. Convert checks both inputs, then passes the status to one of two
 * switch helpers chosen by direction. The two helpers differ only in the text for a transfer still
 * in progress.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Converters;

internal class SessionStateAndDirectionToStatusNameConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Returns Unset rather than a label when fewer than two values arrive or either has the
        // wrong type; values past the second are ignored.
        if (values is not { Length: >= 2 }
            || values[0] is not InOut
            || values[1] is not SessionNodeStatus)
        {
            return DependencyProperty.UnsetValue;
        }

        var transferDirection = (InOut)values[0];
        var sessionStatus = (SessionNodeStatus)values[1];

        // Only InOut.In picks the incoming table; every other direction value uses the outgoing
        // one.
        return transferDirection == InOut.In
            ? StatusNameForIncomingTransfers(sessionStatus)
            : StatusNameForOutgoingTransfers(sessionStatus);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();

    /// <summary>
    /// A canceled incoming transfer shows the failed text; statuses not listed yield an empty
    /// string, not Unset.
    /// </summary>
    private static string StatusNameForIncomingTransfers(SessionNodeStatus sessionStatus)
    {
        return sessionStatus switch
        {
            SessionNodeStatus.InProgress => TranslationKeys.Files_From_Card_InProgress_Text.GetEnumValue(),
            SessionNodeStatus.Canceled => TranslationKeys.Files_From_Card_Failed_Text.GetEnumValue(),
            SessionNodeStatus.Success => TranslationKeys.Files_From_Card_Completed_Text.GetEnumValue(),
            SessionNodeStatus.Rejected => TranslationKeys.Files_From_Card_Declined_Text.GetEnumValue(),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Matches the incoming table except InProgress, which reads as waiting here rather than in
    /// progress.
    /// </summary>
    private static string StatusNameForOutgoingTransfers(SessionNodeStatus sessionStatus)
    {
        return sessionStatus switch
        {
            SessionNodeStatus.InProgress => TranslationKeys.Files_From_Card_Waiting_Text.GetEnumValue(),
            SessionNodeStatus.Canceled => TranslationKeys.Files_From_Card_Failed_Text.GetEnumValue(),
            SessionNodeStatus.Success => TranslationKeys.Files_From_Card_Completed_Text.GetEnumValue(),
            SessionNodeStatus.Rejected => TranslationKeys.Files_From_Card_Declined_Text.GetEnumValue(),
            _ => string.Empty
        };
    }
}
