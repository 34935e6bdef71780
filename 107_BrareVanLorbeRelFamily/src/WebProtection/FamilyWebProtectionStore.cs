/*
 * Keeps each account's web protection reporting progress as one row per user id in the shared
 * family database. Every public method goes through Run, which hands the work to
 * FamilyDatabase.Run with the ProgressRow table type. That call opens a fresh connection, creates
 * the table if it is missing, and returns the given fallback when storage fails. Days are stored
 * as invariant "yyyy-MM-dd" text and parsed back with the same format.
 */
using System;
using System.Globalization;
using BrareVan.LorbeRel.Family.Storage;
using SQLite;

namespace BrareVan.LorbeRel.Family.WebProtection;

/// <summary>
/// Keeps daily report progress for every account on this machine.
/// </summary>
internal sealed class FamilyWebProtectionStore : IFamilyWebProtectionStore
{
    private const string DayFormat = "yyyy-MM-dd";

    private readonly FamilyDatabase _database;

    public FamilyWebProtectionStore(FamilyDatabase database)
        => _database = database;

    public bool TryGet(int userId, out WebProtectionProgress? progress)
    {
        // A storage failure yields the fallback (false, null). A missing row or an unreadable day
        // yields true with null progress, so callers can tell "nothing stored yet" from "could not
        // read".
        var result = Run(connection => (true, ToProgress(connection.Find<ProgressRow>(userId))),
            (false, null), "read the web protection progress");
        progress = result.Item2;
        return result.Item1;
    }

    /// <summary>
    /// The fallback 0 only fixes Run's result type. A failed save is logged by FamilyDatabase and
    /// otherwise lost.
    /// </summary>
    public void Save(int userId, WebProtectionProgress progress) => Run(connection => connection.InsertOrReplace(new ProgressRow
    {
        UserId = userId,
        LastDaySent = ToText(progress.LastDaySent),
        ScamAlerted = progress.ScamAlerted,
        AdsAndTrackersReported = progress.AdsAndTrackersReported,
        MaliciousReported = progress.MaliciousReported,
        AdsAndTrackersBeforeJoin = progress.AdsAndTrackersBeforeJoin,
        MaliciousBeforeJoin = progress.MaliciousBeforeJoin
    }), 0, "store the web protection progress");

    /// <summary>
    /// The result is true only when a row for this user existed and was removed.
    /// </summary>
    public bool Delete(int userId) => Run(connection => connection.Delete<ProgressRow>(userId) > 0, false,
        "delete the web protection progress");

    private T Run<T>(Func<SQLiteConnection, T> action, T fallback, string description) => _database.Run<ProgressRow, T>(
        action,
        fallback,
        description);

    /// <summary>
    /// A row whose day text does not parse is treated the same as no row at all.
    /// </summary>
    private static WebProtectionProgress? ToProgress(ProgressRow? row) => row != null && TryParse(row.LastDaySent, out var day)
        ? new WebProtectionProgress(day, row.ScamAlerted, row.AdsAndTrackersReported, row.MaliciousReported, row.AdsAndTrackersBeforeJoin,
            row.MaliciousBeforeJoin)
        : null;

    /// <summary>
    /// The invariant culture keeps the stored text identical on every locale, so TryParse's exact
    /// match reads it back.
    /// </summary>
    private static string ToText(in DateOnly day) => day.ToString(DayFormat, CultureInfo.InvariantCulture);

    private static bool TryParse(string text, out DateOnly day) => DateOnly.TryParseExact(text, DayFormat,
        CultureInfo.InvariantCulture, DateTimeStyles.None, out day);

    [Table("WebProtectionProgress")]
    private sealed class ProgressRow
    {
        [PrimaryKey]
        public int UserId { get; set; }
        public string LastDaySent { get; set; } = string.Empty;
        public int ScamAlerted { get; set; }
        public int AdsAndTrackersReported { get; set; }
        public int MaliciousReported { get; set; }
        public int AdsAndTrackersBeforeJoin { get; set; }
        public int MaliciousBeforeJoin { get; set; }
    }
}
