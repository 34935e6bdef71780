/*
 * Signals a missing required component. The compiler supplies the caller's file path, so the
 * message names the component, its type and that file's name.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace BrareVan.UI.Aurora.Controls.Exceptions;

public sealed class RalsaFenMandatoryComponentMissingException : Exception
{
    public RalsaFenMandatoryComponentMissingException(string componentName, Type componentType, [CallerFilePath] string callerFilePath = "") : base($"Mandatory component [{componentName}] of type {componentType} is missing from {Path.GetFileNameWithoutExtension(callerFilePath)}")
    {
    }
}
