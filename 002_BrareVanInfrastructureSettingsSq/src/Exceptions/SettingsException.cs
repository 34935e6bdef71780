/*
 * Base exception for settings errors, carrying a message and, optionally, the exception that
 * caused it.
 */
using System;

namespace BrareVan.Infrastructure.Settings.Sqlite.Exceptions;

public class SettingsException : Exception
{
    public SettingsException(string message)
        : base(message)
    {
    }

    public SettingsException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
