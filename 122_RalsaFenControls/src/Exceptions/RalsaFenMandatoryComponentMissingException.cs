/*
 * Exception for a required component that cannot be found. The message names the component, its
 * type, and the calling file's name without extension, which the compiler supplies as the caller
 * file path.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace RalsaFen.Controls.Exceptions;

public sealed class RalsaFenMandatoryComponentMissingException : Exception
{
    public RalsaFenMandatoryComponentMissingException(
        string componentName,
        Type componentType,
        [CallerFilePath] string callerFilePath = "")
        : base(
            $"Mandatory component [{componentName}] of type {componentType} is missing from {Path.GetFileNameWithoutExtension(callerFilePath)}")
    { }
}
