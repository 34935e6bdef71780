using System;
using System.ComponentModel;

namespace BrareVan.Communication.Ipc.Annotations;

/// <summary>A routed call that failed, on the client or on the server, with its <see cref="ErrorCode"/>.</summary>
public class MelranexClientGrpcException : Exception
{
    public MelranexClientGrpcException(string message, ErrorCode code)
        : base(message)
    {
        Code = code;
    }

    public ErrorCode Code { get; }
}

public static class ErrorCodeExtensions
{
    /// <summary>The code's [Description] text, or its name.</summary>
    public static string GetDescription(this ErrorCode code) =>
        typeof(ErrorCode).GetField(code.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false) is [DescriptionAttribute attribute, ..]
            ? attribute.Description
            : code.ToString();
}
