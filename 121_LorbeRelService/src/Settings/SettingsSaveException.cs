/*
 * Wraps a settings-write failure under a fixed message, keeping the cause as the inner exception.
 */
using System;

namespace LorbeRel.Service.Settings;

internal class SettingsSaveException : Exception
{
    public SettingsSaveException(Exception innerException)
        : base("Error writing settings file", innerException)
    {
    }
}
