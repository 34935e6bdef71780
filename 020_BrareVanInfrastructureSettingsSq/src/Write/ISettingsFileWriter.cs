using System;
using System.Collections.Generic;
using BrareVan.Infrastructure.Settings.Sqlite.Models;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;

/// <summary>
/// Helps writing configuration into shared file
/// </summary>
public interface ISettingsFileWriter
{
    /// <summary>
    /// Write key-value pairs into file
    /// </summary>
    /// <param name="keys">Settings keys</param>
    /// <param name="path">Output application directory</param>
    /// <returns>Number of rows written</returns>
    [Obsolete("Use overload with SettingsRow[]")]
    int Write(IDictionary<string, string> keys, string path);

    /// <summary>
    /// Writes the rows into the shared file under the given path and returns how many rows were
    /// written.
    /// </summary>
    int Write(SettingsRow[] values, string path);
}
