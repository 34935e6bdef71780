using System.Collections.Generic;
using BrareVan.Communication.Ipc.Annotations;

namespace BrareVan.Communication.Ipc.Core.Data;

/// <summary>A call travelling through the chained transport.</summary>
public class IpcRequest
{
    public string Method { get; set; } = string.Empty;

    public byte[] Payload { get; set; } = [];

    public Dictionary<string, string?> Headers { get; } = new();
}

/// <summary>The answer to an <see cref="IpcRequest"/>: a code, the payload (the error text on failure) and headers.</summary>
public class IpcResponse
{
    public ErrorCode ErrorCode { get; set; }

    public byte[] Response { get; set; } = [];

    public Dictionary<string, string?> Headers { get; } = new();
}
