using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.Ipc.Core;

/// <summary>Outcome of an IPC call: success, or an error code with optional details.</summary>
public class RpcResult
{
    protected RpcResult(ErrorCode errorCode, string? errorDetails)
    {
        ErrorCode = errorCode;
        ErrorDetails = errorDetails;
    }

    public bool IsSuccess => ErrorCode == ErrorCode.Ok;

    public ErrorCode ErrorCode { get; }

    public string? ErrorDetails { get; }

    public static RpcResult Success() => new(ErrorCode.Ok, null);

    public static RpcResult Failure(ErrorCode errorCode, string? errorDetails = null) => new(errorCode, errorDetails);
}

/// <summary>An <see cref="RpcResult"/> that carries the decoded reply on success.</summary>
public class RpcResult<T> : RpcResult where T : JsonMessage
{
    private RpcResult(ErrorCode errorCode, string? errorDetails, T? value)
        : base(errorCode, errorDetails)
    {
        Value = value;
    }

    public T? Value { get; }

    public static RpcResult<T> Success(T value) => new(ErrorCode.Ok, null, value);

    public new static RpcResult<T> Failure(ErrorCode errorCode, string? errorDetails = null) => new(errorCode, errorDetails, null);
}
