using BrareVan.UI.Localization.TranslationKey;

namespace BrareVan.LorbeRel.Vpn.Statistics.Translations;

/// <summary>
/// Translation keys for the statistics widget. Each member maps to its resource key through
/// StringKey, so changing a key string changes which text is shown, while renaming a member does
/// not. The numbers are explicit, and lookups can depend on their contiguous ranges, so new members
/// belong at the end rather than in between. The short day labels 9 to 15 run Monday first. The
/// full tooltip day headings 18 to 24 run Sunday first, matching DayOfWeek where Sunday is 0, so 18
/// + (int)day gives the heading; Wednesday (3) gives 21. That offset does not work for the short
/// labels: Monday (1) gives 9 with 8 + day, but Sunday (0) gives 8 instead of 15. Month
/// abbreviations 25 to 36 are in calendar order, so 24 + DateTime.Month gives the month; March (3)
/// gives 27. VpnStatsTooltipHeadingFormat (37) is the pattern that combines a day and month heading
/// for a tooltip. Reordering any of these blocks breaks arithmetic like this without any compile
/// error.
/// </summary>
public enum StatisticsTranslationKeys
{
    /// <summary>
    /// Tooltip text that represents an average line.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_avg_data_normal_variant")]
    VpnStatsAverageLineLabel = 0,

    /// <summary> 
    /// Tooltip text that represents a max value.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_tooltips_max_text")]
    VpnStatsMaxValueLabel = 1,

    /// <summary>
    /// Tooltip text that represents a min value.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_tooltips_min_text")]
    VpnStatsMinValueLabel = 2,

    /// <summary>
    /// Statistics module headline.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_title")]
    VpnStatsHeader = 3,

    /// <summary>
    /// Statistics module subheading for bar chart.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_sub_title_prev_average_normal_variant")]
    VpnStatsDailyAverageSubheading = 4,

    /// <summary>
    /// Encrypted VPN time increase or dewcrease messages..
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_protected_performance_text")]
    VpnStatsWeeklyUseDifferencePercentage = 5,

    /// <summary>
    /// String indicating daily time average.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_average_time_normal_type")]
    VpnStatsDailyAverageValues = 6,

    /// <summary>
    /// Bar chart label for legend segments that show protected device internet time.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_protected_segment")]
    VpnStatsSegmentLabelSecured = 7,

    /// <summary>
    /// Bar chart label for legend segments that show unprotected device internet time.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_unprotected_segment")]
    VpnStatsSegmentLabelNotSecured = 8,

    /// <summary>
    /// Abbreviated label for the first day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_monday")]
    VpnStatsMondayAbbreviation = 9,

    /// <summary>
    /// Abbreviated label for the second day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_tuesday")]
    VpnStatsTuesdayAbbreviation = 10,

    /// <summary>
    /// Abbreviated label for the third day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_wednesday")]
    VpnStatsWednesdayAbbreviation = 11,

    /// <summary>
    /// Abbreviated label for the fourh day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_thursday")]
    VpnStatsThursdayAbbreviation = 12,

    /// <summary>
    /// Abbreviated label for the fifth day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_friday")]
    VpnStatsFridayAbbreviation = 13,

    /// <summary>
    /// Abbreviated label for the sixth day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_saturday")]
    VpnStatsSaturdayAbbreviation = 14,

    /// <summary>
    /// Abbreviated label for the seventh day of the week.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_sunday")]
    VpnStatsSundayAbbreviation = 15,

    /// <summary>
    /// Bar chart label for legend segments that show a time duration value.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_time_value")]
    VpnStatsSegmentLabelValuePostfix = 16,

    /// <summary>
    /// Bar chart description subheading.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_less_time_description")]
    VpnStatsDescriptionSubheading = 17,

    /// <summary>
    /// Bar chart Sunday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_sunday")]
    VpnStatsTooltipHeadingSundayDayOfWeek = 18,

    /// <summary>
    /// Bar chart Monday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_monday")]
    VpnStatsTooltipHeadingMondayDayOfWeek = 19,

    /// <summary>
    /// Bar chart Tuesday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_tuesday")]
    VpnStatsTooltipHeadingTuesdayDayOfWeek = 20,

    /// <summary>
    /// Bar chart Wednesday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_wednesday")]
    VpnStatsTooltipHeadingWednesdayDayOfWeek = 21,

    /// <summary>
    /// Bar chart Thursday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_thursday")]
    VpnStatsTooltipHeadingThursdayDayOfWeek = 22,

    /// <summary>
    /// Bar chart Friday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_friday")]
    VpnStatsTooltipHeadingFridayDayOfWeek = 23,

    /// <summary>
    /// Bar chart Saturday full (weekly schedule) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_saturday")]
    VpnStatsTooltipHeadingSaturdayDayOfWeek = 24,

    /// <summary>
    /// Bar chart January TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_jan")]
    VpnStatsTooltipHeadingJanuaryAbbreviation = 25,

    /// <summary>
    /// Bar chart February TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_feb")]
    VpnStatsTooltipHeadingFebruaryAbbreviation = 26,

    /// <summary>
    /// Bar chart March TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_mar")]
    VpnStatsTooltipHeadingMarchAbbreviation = 27,

    /// <summary>
    /// Bar chart April TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_apr")]
    VpnStatsTooltipHeadingAprilAbbreviation = 28,

    /// <summary>
    /// Bar chart May TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_may")]
    VpnStatsTooltipHeadingMayAbbreviation = 29,

    /// <summary>
    /// Bar chart June TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_jun")]
    VpnStatsTooltipHeadingJuneAbbreviation = 30,

    /// <summary>
    /// Bar chart July TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_jul")]
    VpnStatsTooltipHeadingJulyAbbreviation = 31,

    /// <summary>
    /// Bar chart August TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_aug")]
    VpnStatsTooltipHeadingAugustAbbreviation = 32,

    /// <summary>
    /// Bar chart September TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_sep")]
    VpnStatsTooltipHeadingSeptemberAbbreviation = 33,

    /// <summary>
    /// Bar chart October TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_oct")]
    VpnStatsTooltipHeadingOctoberAbbreviation = 34,

    /// <summary>
    /// Bar chart November TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_nov")]
    VpnStatsTooltipHeadingNovemberAbbreviation = 35,

    /// <summary>
    /// Bar chart December TLA (abbreviated month) label (Heading in the tooltips widget).
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_dec")]
    VpnStatsTooltipHeadingDecemberAbbreviation = 36,

    /// <summary>
    /// Bar chart Heading format.
    /// </summary>
    [StringKey("android_tv_08_vpn_stats_calendar_heading_format")]
    VpnStatsTooltipHeadingFormat = 37,
}
