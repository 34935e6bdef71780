/*
 * Exception carrying an ErrorMessage and its ErrorCode. ToObject deserializes a JSON message, such
 * as one built from an object, back into T.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using System;

namespace BrareVan.LorbeRel.NetworkConfiguration.Results;

public class ResultException : Exception
{
    public readonly ErrorMessage ErrorState;

    public ResultException(ErrorMessage errorMessage) : base(errorMessage.Message)
    {
        ErrorState = errorMessage;
    }

    public ResultException(object errorMessage, ErrorCode errorCode)
    {
        ErrorState = new ErrorMessage(errorMessage, errorCode);
    }

    public ErrorCode ErrorCode => ErrorState.ErrorCode;

    public T ToObject<T>() => ErrorState.Message.FromJson<T>();

    public override string ToString() => ErrorState.ToString();
}
