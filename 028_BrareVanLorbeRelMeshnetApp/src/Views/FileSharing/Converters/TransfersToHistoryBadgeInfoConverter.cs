/*
 * Turns the grouped transfer collection into the history badge. When pending incoming items exist,
 * it shows their count marked Critical. Otherwise it shows a count of finished nodes marked
 * Success. Counts above nine show as "9+", and a count of zero gives BadgeInfo.Empty.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using RalsaFen.Controls.Controls;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Meshnet.App.Collections;
using BrareVan.LorbeRel.Meshnet.App.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Converters;

internal class TransfersToHistoryBadgeInfoConverter : IMultiValueConverter
{
    /// <summary>
    /// Largest count shown as a plain number; any larger count becomes "9+".
    /// </summary>
    private static readonly int _maxTransfersCountDisplayed = 9;

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // At least three bound values are needed, but only the first is read; an empty source
        // yields an empty badge.
        if (values.Length >= 3
            && values[0] is GroupedObservableCollection<ITransferGroup, TransferableItemModel> groups
            && groups.Source.Count != 0)
        {
            var incomingGroup = groups.FirstOrDefault(x => x.Key?.Type == TransferGroupType.Incoming);
            // Incoming items take priority: three items in the incoming group give "3" Critical,
            // and finished transfers are ignored. Otherwise the finished-status filter runs twice,
            // on the top-level transfers and again on the nodes GetLeafsOf yields, so only
            // finished nodes of finished transfers are counted.
            var (transfersCount, state) = incomingGroup is { Count: > 0 }
                ? (incomingGroup.Count, State.Critical)
                : (groups.Source
                        .Where(x => x.TransferStatus
                            is SessionNodeStatus.Success
                            or SessionNodeStatus.Fail
                            or SessionNodeStatus.Rejected)
                        .SelectMany(x => x.GetLeafsOf(x => x.Children))
                        .Where(x => x.TransferStatus
                            is SessionNodeStatus.Success
                            or SessionNodeStatus.Fail
                            or SessionNodeStatus.Rejected)
                        .Count(),
                    State.Success);

            // For example, 12 becomes "9+" and 9 stays "9".
            var transfersCountString = transfersCount > _maxTransfersCountDisplayed
                ? $"{_maxTransfersCountDisplayed}+"
                : transfersCount.ToString();

            return transfersCount == 0
                ? BadgeInfo.Empty
                : new BadgeInfo(transfersCountString, state);
        }

        return BadgeInfo.Empty;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    internal record struct BadgeInfo(string Value, State State)
    {
        public static BadgeInfo Empty { get; } = new(string.Empty, State.None);

        /// <summary>
        /// Record struct equality compares Value and State, so any badge equal to Empty reports
        /// true.
        /// </summary>
        public bool IsEmpty => this == Empty;
    }
}
