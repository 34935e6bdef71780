/*
 * Argument exception whose message is prefixed with the calling file's name without its extension
 * and the calling member's name. The compiler fills both in at the call site, for example "Card
 * member ValidateActionControl exception: …".
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace RalsaFen.Controls.Exceptions;

public sealed class RalsaFenArgumentException : Exception
{
    public RalsaFenArgumentException(
        string message,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "")
        : base(
            $"{Path.GetFileNameWithoutExtension(callerFilePath)} member {callerMemberName} exception: {message}")
    { }
}
