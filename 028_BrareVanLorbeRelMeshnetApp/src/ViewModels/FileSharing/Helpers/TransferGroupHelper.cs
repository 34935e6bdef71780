/*
 * Sorts transfer items into cached headings in two ways: per-device incoming groups keyed by
 * device identifier or peer, and default groups chosen by status and creation date. Both kinds
 * share one dictionary and are reused per key until Reset, so one heading object collects every
 * matching item. Date checks run in a fixed order against Today, and the first match wins.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Models;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Utilities;
using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;

internal class TransferGroupHelper
{
    /// <summary>
    /// Set once when the helper is built and never advanced here; assign another value to classify
    /// items relative to a different day.
    /// </summary>
    public DateTime Today { get; set; } = DateTime.Today.Date;

    public DeviceIncomingTransferGroup ToIncomingGroup(TransferableItemModel item)
    {
        var group = GetOrAdd(key: item.Device?.Identifier ?? item.Peer, valueFactory: key =>
        {
            return new DeviceIncomingTransferGroup(key, device: item.Device)
            {
                Type = TransferGroupType.Incoming
            };
        });
        
        // Keeps the newest creation time. A new group starts at DateTime.MinValue and takes its
        // first item's time, and an older item leaves the value unchanged.
        group.UpdatedAt = group.UpdatedAt > item.CreatedAt
            ? group.UpdatedAt
            : item.CreatedAt;
        
        return group;
    }
    
    public CommonTransferGroup ToDefaultGroup(TransferableItemModel value)
    {
        // Pending incoming items that need acceptance come first, whatever their date, into a
        // fixed heading that is expanded and can't be collapsed.
        if (IsPendingIncoming(value))
        {
            const string key = "#0";
            return GetOrAdd<CommonTransferGroup>(key, _ => new CommonTransferGroup(key)
            {
                Name = TranslationKeys.CommonIncomingTransfers.GetEnumValue(),
                IsExpanded = true,
                IsExpandable = false,
                Type = TransferGroupType.Incoming
            });
        }

        if (IsToday(value.CreatedAt))
        {
            const string key = "#1";
            return GetOrAdd<CommonTransferGroup>(key, _ => new CommonTransferGroup(key)
            {
                Name = TranslationKeys.Today.GetEnumValue()
            });
        }

        if (IsThisWeek(value.CreatedAt))
        {
            const string key = "#2";
            return GetOrAdd<CommonTransferGroup>(key, _ => new CommonTransferGroup(key)
            {
                Name = TranslationKeys.ThisWeek.GetEnumValue()
            });
        }

        if (IsLastMonth(value.CreatedAt))
        {
            const string key = "#3";
            return GetOrAdd<CommonTransferGroup>(key, _ => new CommonTransferGroup(key)
            {
                Name = TranslationKeys.LastMonth.GetEnumValue()
            });
        }

        // Older dates in the current year group by month, so March gives key "$03" with the
        // culture's capitalized month name. Earlier years use the gap from the current year, so
        // two years back gives "%0002", named by the year number.
        if (IsThisYear(value.CreatedAt))
        {
            var key = $"${value.CreatedAt.Month:D2}";
            return GetOrAdd<CommonTransferGroup>(key, key => new CommonTransferGroup(key)
            {
                Name = AppCultureProvider.Culture.DateTimeFormat
                    .GetMonthName(value.CreatedAt.Month)
                    .Capitalize()
            });
        }
        else
        {
            var key = $"%{DateTime.Now.Year - value.CreatedAt.Year:D4}";
            return GetOrAdd<CommonTransferGroup>(key, _ => new CommonTransferGroup(key)
            {
                Name = new($"{value.CreatedAt.Year}")
            });
        }
    }

    public void Reset()
    {
        _cache.Clear();
    }
    
    private readonly Dictionary<string, ITransferGroup> _cache = new();

    private T GetOrAdd<T>(string key, Func<string, T> valueFactory) where T: ITransferGroup
    {
        if (!_cache.ContainsKey(key))
        {
            _cache.Add(key, valueFactory(key));
        }

        // The cast assumes the entry under this key was created as T; the factory runs only when
        // the key is absent.
        return (T)_cache[key];
    }
    
    /// <summary>
    /// Requires a device whose AlwaysAcceptFiles is false. A missing device yields null, which
    /// doesn't match, so such items fall through to the date groups.
    /// </summary>
    private static bool IsPendingIncoming(TransferableItemModel model) =>
        model.Device?.AlwaysAcceptFiles is false &&
        model is
        {
            Direction: InOut.In,
            TransferStatus: SessionNodeStatus.Pending
        };

    private bool IsToday(in DateTime date) =>
        date.Date == Today.Date;

    private bool IsThisWeek(in DateTime date)
    {
        const int daysPerWeek = 7;
        
        // Offset back to Monday: Wednesday (3) gives (3-1+7)%7 = 2 and Sunday (0) gives 6, so the
        // week runs from Monday midnight up to, but not including, the next Monday.
        var beginningOfWeekStandalone = ((int)Today.DayOfWeek - 1 + daysPerWeek) % daysPerWeek;
        var beginningOfWeek = Today.AddDays(-beginningOfWeekStandalone);

        return date >= beginningOfWeek && date < beginningOfWeek.AddDays(daysPerWeek);
    }
    
    private bool IsLastMonth(in DateTime date)
    {
        const int daysPerMonth = 30;
        return date >= Today.AddDays(-daysPerMonth) && date <= Today;
    }
    
    private bool IsThisYear(in DateTime date) =>
        date.Year == Today.Year;
}
