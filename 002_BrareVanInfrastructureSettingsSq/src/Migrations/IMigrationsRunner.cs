namespace BrareVan.Infrastructure.Settings.Sqlite.Migrations
{
    /// <summary>
    /// Applies pending migrations to the settings store.
    /// </summary>
    public interface IMigrationsRunner
    {
        /// <summary>
        /// Runs all migrations
        ///
        /// This method is not thread safe and should only be called once
        /// </summary>
        public void RunMigrations();
    }
}
