/*
 * Tells whether a date, moved forward by a day offset, still lies after the local current time.
 */
using System;
using ThreatProtectionService.Domain.Interfaces;

namespace ThreatProtectionService.Domain.Services;

public class DateTimeCheckHelper : IDateTimeCheckHelper
{
    public bool IsLaterThanNow(DateTime dateTime, int daysOffset = 0)
    {
        return dateTime.AddDays(daysOffset) > DateTime.Now;
    }
}
