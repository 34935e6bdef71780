/*
 * Declares one check that compares a DateTime, with an optional day offset, against now.
 */
using System;

namespace ThreatProtectionService.Domain.Interfaces;

public interface IDateTimeCheckHelper
{
    bool IsLaterThanNow(DateTime dateTime, int daysOffset = 0);
}
