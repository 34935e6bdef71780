/*
 * Exception for a null value. The message includes the calling file's name without extension, the
 * member name the compiler supplies, and the value's name and type.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace RalsaFen.Controls.Exceptions;

public sealed class RalsaFenNullException : Exception
{
    public RalsaFenNullException(
        string valueName,
        Type valueType,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "")
        : base(
            $"{Path.GetFileNameWithoutExtension(callerFilePath)} member {callerMemberName} exception: [{valueName}] of type {valueType} cannot be null")
    { }
}
