/*
 * Persists file protection counts in a SQLite table, with one row per user, day and event
 * identifier under a composite text key. Add accumulates counts, MarkReported records what was
 * sent, Get returns parsed rows in order, and Remove and Clear delete rows. Every operation goes
 * through FamilyDatabase.Run with a fallback value and a description of the action.
 */
using System.Globalization;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Family.Storage;
using SQLite;

namespace BrareVan.LorbeRel.Family.FileProtection;

internal sealed class FamilyFileProtectionStore : IFamilyFileProtectionStore
{
    /// <summary>
    /// Invariant year-month-day text is used in both the key and the Day column, so equality in
    /// Remove matches and text order is date order.
    /// </summary>
    private const string DayFormat = "yyyy-MM-dd";
    private readonly FamilyDatabase _database;

    public FamilyFileProtectionStore(FamilyDatabase database)
    {
        _database = database;
    }

    public void Add(int userId, DateOnly day, FamilyEventIdentifier identifier, int count)
    {
        Run(
            connection =>
            {
                var id = Id(userId, day, identifier);
                // A new row starts with Count 0 and Reported 0. Adding 3 stores 3, and a later Add
                // of 2 makes it 5.
                var row = connection.Find<CountRow>(id)
                          ?? new CountRow { Id = id, UserId = userId, Day = ToText(day), Identifier = identifier.ToString() };

                row.Count += count;

                return connection.InsertOrReplace(row);
            },
            0,
            "store a file protection count");
    }

    public IReadOnlyList<FileProtectionDayCount> Get(int userId)
    {
        // ToList ends the SQL query after the user filter, so parsing, dropping invalid rows and
        // sorting by day then identifier all run in memory.
        return Run<IReadOnlyList<FileProtectionDayCount>>(
            connection => connection.Table<CountRow>()
                .Where(row => row.UserId == userId)
                .ToList()
                .Select(ToDayCount)
                .OfType<FileProtectionDayCount>()
                .OrderBy(dayCount => dayCount.Day)
                .ThenBy(dayCount => dayCount.Identifier)
                .ToList(),
            Array.Empty<FileProtectionDayCount>(),
            "read the file protection counts");
    }

    public void MarkReported(int userId, DateOnly day, FamilyEventIdentifier identifier, int count)
    {
        Run(
            connection =>
            {
                // If the row is already gone, nothing is updated and the result is 0.
                if (connection.Find<CountRow>(Id(userId, day, identifier)) is not { } row)
                {
                    return 0;
                }

                // Reported is overwritten with the sent total, not incremented.
                row.Reported = count;

                return connection.Update(row);
            },
            0,
            "mark a file protection count as reported");
    }

    public void Remove(int userId, DateOnly day)
    {
        // Converted outside the lambda so the Delete predicate compares the Day column with a
        // plain captured string.
        var dayText = ToText(day);

        Run(
            connection => connection.Table<CountRow>().Delete(row => row.UserId == userId && row.Day == dayText),
            0,
            "delete the file protection counts of a day");
    }

    public void Clear(int userId)
    {
        Run(
            connection => connection.Table<CountRow>().Delete(row => row.UserId == userId),
            0,
            "delete the file protection counts");
    }

    private T Run<T>(Func<SQLiteConnection, T> action, T fallback, string description)
    {
        return _database.Run<CountRow, T>(action, fallback, description);
    }

    private static string Id(int userId, DateOnly day, FamilyEventIdentifier identifier)
    {
        // The identifier appears by enum name, so user 7 and MalwareRemoved give
        // "7/<day>/MalwareRemoved".
        return FormattableString.Invariant($"{userId}/{ToText(day)}/{identifier}");
    }

    private static FileProtectionDayCount? ToDayCount(CountRow row)
    {
        // Enum.TryParse also accepts numeric text, so IsDefined rejects numbers that name no
        // member. Rows like these, or rows with an unreadable day, become null and are dropped by
        // Get.
        if (!TryParse(row.Day, out var day)
            || !Enum.TryParse<FamilyEventIdentifier>(row.Identifier, out var identifier)
            || !Enum.IsDefined(identifier))
        {
            return null;
        }

        return new FileProtectionDayCount(day, identifier, row.Count, row.Reported);
    }

    private static string ToText(DateOnly day)
    {
        return day.ToString(DayFormat, CultureInfo.InvariantCulture);
    }

    private static bool TryParse(string text, out DateOnly day)
    {
        return DateOnly.TryParseExact(
            text,
            DayFormat,
            CultureInfo.InvariantCulture,
            DateTimeStyles.None,
            out day);
    }

    [Table("FileProtectionCounts")]
    private sealed class CountRow
    {
        [PrimaryKey]
        public string Id { get; set; } = string.Empty;

        [Indexed]
        public int UserId { get; set; }

        public string Day { get; set; } = string.Empty;

        public string Identifier { get; set; } = string.Empty;

        public int Count { get; set; }

        /// <summary>
        /// Holds the Count value last sent, which ReportCounts compares against Count to find
        /// unsent increases.
        /// </summary>
        public int Reported { get; set; }
    }
}
