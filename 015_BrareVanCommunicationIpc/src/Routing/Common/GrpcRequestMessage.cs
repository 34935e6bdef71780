using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace BrareVan.Communication.Ipc.Routing.Common;

/// <summary>The payload of a routed call: each argument as its own JSON text (null for a null argument).</summary>
public class GrpcRequestMessage
{
    [JsonProperty("arguments")]
    public string[] Arguments { get; set; } = [];
}

/// <summary>A server method with its parameter types, looked up once per name.</summary>
public class ServerMethodInfoCachedReflectionInfo
{
    public ServerMethodInfoCachedReflectionInfo(MethodInfo method)
    {
        Method = method;
        ArgsType = method.GetParameters().Select(p => p.ParameterType).ToArray();
    }

    public MethodInfo Method { get; }

    public Type[] ArgsType { get; }
}
