/*
 * Collects the machine's date and time culture settings into a name/value dictionary. It holds the
 * installed UI culture's name, patterns, separators and AM/PM designators, the BIOS language from
 * IBIOSInfo, and the current time from the injected IDateTimeProvider. A new dictionary, and so a
 * new BIOS query, comes from every call.
 */
using LorbeRel.Core.Interfaces.DateTimeProvider;
using System.Collections.Generic;
using System.Globalization;

namespace BrareVan.LorbeRel.Audit.Os;

public class OsInfo : IOsInfo
{
    private readonly IBIOSInfo _biosInfo;
    private readonly IDateTimeProvider _dateTime;

    public OsInfo(IBIOSInfo biosInfo, IDateTimeProvider dateTime)
    {
        _biosInfo = biosInfo;
        _dateTime = dateTime;
    }

    public Dictionary<string, object> GetOsDateTimeCultureSettings()
    {
        // InstalledUICulture is the culture the operating system was installed with, not the
        // current thread's culture, so these values do not follow culture changes made inside the
        // app.
        return new Dictionary<string, object>
        {
            { "InstalledUICulture", CultureInfo.InstalledUICulture.Name },
            { "BIOSCulture", _biosInfo.CurrentLanguage },
            { "FullDateTimePattern", CultureInfo.InstalledUICulture.DateTimeFormat.FullDateTimePattern },
            { "ShortDatePattern", CultureInfo.InstalledUICulture.DateTimeFormat.ShortDatePattern },
            { "LongDatePattern", CultureInfo.InstalledUICulture.DateTimeFormat.LongDatePattern },
            { "LongTimePattern", CultureInfo.InstalledUICulture.DateTimeFormat.LongTimePattern },
            { "ShortTimePattern", CultureInfo.InstalledUICulture.DateTimeFormat.ShortTimePattern },
            { "DateSeparator", CultureInfo.InstalledUICulture.DateTimeFormat.DateSeparator },
            { "TimeSeparator", CultureInfo.InstalledUICulture.DateTimeFormat.TimeSeparator },
            { "AMDesignator", CultureInfo.InstalledUICulture.DateTimeFormat.AMDesignator },
            { "PMDesignator", CultureInfo.InstalledUICulture.DateTimeFormat.PMDesignator },
            { "TimeNow", _dateTime.Now }
        };
    }
}
