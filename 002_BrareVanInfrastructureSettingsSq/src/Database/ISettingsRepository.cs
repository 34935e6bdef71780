using System;
using BrareVan.Infrastructure.Settings.Sqlite.Models;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database
{
    /// <summary>
    /// Sqlite database repository interface for retrieving and storing
    /// settings
    /// </summary>
    public interface ISettingsRepository : IDisposable
    {
        /// <summary>
        /// Creates or updates existing settings
        /// </summary>
        /// <param name="settings">List of <see cref="SettingsRow"/>,
        /// which can contain a list of key-value pairs.</param>
        /// <returns>A number of rows effected by SQL query</returns>
        int Set(SettingsRow[] settings);

        /// <summary>
        /// Returns all the existing settings
        /// </summary>
        /// <returns>
        /// A collection of <see cref="SettingsRow"/> or null, if
        /// something goes wrong
        /// </returns>
        SettingsRow[]? GetAll();

        /// <summary>
        /// Returns a specific settings
        /// </summary>
        /// <param name="key">A specific setting identificator</param>
        /// <returns>
        /// <see cref="SettingsRow"/> which contains an array of
        /// key-value pairs. If it cannot find anything, empty array is returned.
        /// </returns>
        SettingsRow[]? Get(string key);
    }
}
