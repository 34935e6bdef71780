/*
 * Carries a database path together with the settings rows for it.
 */
using BrareVan.Infrastructure.Settings.Sqlite.Models;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;

public sealed record ChangeSettingsValues(string Path, SettingsRow[] Values);
