/*
 * Pairs a message text with an ErrorCode. Empty, with an empty text and ErrorCode.None, is what
 * success paths return, and the object constructor stores the object's JSON as the text.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace BrareVan.LorbeRel.NetworkConfiguration.Results;

public struct ErrorMessage
{
    public string Message;
    public ErrorCode ErrorCode;

    public ErrorMessage(string message, ErrorCode errorCode)
    {
        Message = message;
        this.ErrorCode = errorCode;
    }

    public ErrorMessage(object instance, ErrorCode errorCode)
    {
        Message = instance.ToJson();
        this.ErrorCode = errorCode;
    }

    public static ErrorMessage Empty => new("", ErrorCode.None);

    public override string ToString() => $"{this.ErrorCode}: {Message}";
}
