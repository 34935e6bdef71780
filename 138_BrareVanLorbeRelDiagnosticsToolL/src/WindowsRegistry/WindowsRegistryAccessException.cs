/*
 * Wraps a registry failure with a message; the registry classes here log it and do not throw it.
 */
using System;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public class WindowsRegistryAccessException : Exception
{
    public WindowsRegistryAccessException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
