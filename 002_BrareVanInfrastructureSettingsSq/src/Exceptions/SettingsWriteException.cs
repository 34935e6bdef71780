/*
 * Settings exception for write failures; because it derives from SettingsException, handlers that
 * catch the base type also catch it.
 */
using System;

namespace BrareVan.Infrastructure.Settings.Sqlite.Exceptions;

public sealed class SettingsWriteException : SettingsException
{
    public SettingsWriteException(string message)
        : base(message)
    {
    }

    public SettingsWriteException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
