/*
 * Signals a value that must not be null. The compiler supplies the calling member and file path,
 * and the message names the file, the member, the value and its type.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace BrareVan.UI.Aurora.Controls.Exceptions;

public sealed class RalsaFenNullException : Exception
{
    public RalsaFenNullException(string valueName, Type valueType, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "") : base($"{Path.GetFileNameWithoutExtension(callerFilePath)} member {callerMemberName} exception: [{valueName}] of type {valueType} cannot be null")
    {
    }
}
