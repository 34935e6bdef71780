/*
 * Contract for writing a batch of settings rows and reading back every stored row.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Models;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal interface ISettingsRepository
{
    public int Set(SettingsRow[] settings);
    public SettingsRow[] GetAll();
}
