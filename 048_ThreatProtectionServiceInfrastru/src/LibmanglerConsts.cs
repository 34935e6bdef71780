/*
 * Holds the file name of the library's data database.
 */
namespace ThreatProtectionService.Infrastructure
{
    public static class LibmanglerConsts
    {
        public const string DataDbName = "data.db";
    }
}
