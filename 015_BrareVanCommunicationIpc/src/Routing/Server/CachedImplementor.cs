/*
 * Calls a method on the wrapped object, chosen by name at run time. Invoke finds the method by
 * reflection, turns each JSON string argument in the request message into that parameter's
 * declared type, then invokes the method on the wrapped object. Lookups are cached per method name
 * in a dictionary guarded by a lock, so only the first call for a name pays the reflection cost.
 * Missing arguments are filled with defaults instead of being rejected.
 */
using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Routing.Common;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrareVan.Communication.Ipc.Routing.Server;

public class CachedImplementor
{
    private readonly object _implementor;
    private readonly Type _implementorType;
    /// <summary>
    /// Cache keyed by method name. Entries are added once and never removed.
    /// </summary>
    private readonly Dictionary<string, ServerMethodInfoCachedReflectionInfo> _methods = [];
    /// <summary>
    /// Serialises every read and write of _methods, since a Dictionary is not safe for concurrent
    /// writes.
    /// </summary>
    private readonly object _lock = new();

    public CachedImplementor(object implementor)
    {
        _implementor = implementor;
        _implementorType = implementor.GetType();
    }

    private object[] GetParamsDeserialized(GrpcRequestMessage message, string methodName)
    {
        var method = GetMethodByName(methodName);

        if (method.ArgsType.Length == 0)
        {
            return [];
        }

        var paramsContainer = new object[method.ArgsType.Length];

        for (var i = 0; i < method.ArgsType.Length; i++)
        {
            // For a three-parameter method and a message with two arguments, the third slot gets
            // null, which becomes a default value below. Arguments beyond the parameter count are
            // ignored.
            var argValue = i < message.Arguments.Length ? message.Arguments[i] : null;
            paramsContainer[i] = GetParamValueDeserialized(argValue, method.ArgsType[i]);
        }

        return paramsContainer;
    }

    private static object GetParamValueDeserialized(string argumentValue, Type methodArgType)
    {
        if (argumentValue is not null)
        {
            // Newtonsoft converts the text into the declared parameter type, so "42" for an int
            // parameter yields a boxed 42.
            return JsonConvert.DeserializeObject(argumentValue, methodArgType);
        }

        // Value types get a default instance; reference and by-ref types get null.
        return methodArgType.IsValueType ? Activator.CreateInstance(methodArgType) : null;
    }

    private ServerMethodInfoCachedReflectionInfo GetMethodByName(string methodName)
    {
        lock (_lock)
        {
            if (!_methods.TryGetValue(methodName, out var methodCachedInfo))
            {
                // Type.GetMethod(string) only searches public methods.
                var methodInfo = _implementorType.GetMethod(methodName);
                if (methodInfo == null)
                {
                    // Nothing is cached on failure, so a later call with the same name repeats the
                    // lookup.
                    throw new MelranexClientGrpcException($"Cannot find method: '{methodName}' as part of type: {_implementorType.FullName}", ErrorCode.ClientException);
                }

                methodCachedInfo = new ServerMethodInfoCachedReflectionInfo(methodInfo);
                _methods[methodName] = methodCachedInfo;
            }

            return methodCachedInfo;
        }
    }

    internal object Invoke(GrpcRequestMessage message, string methodName)
    {
        var arguments = GetParamsDeserialized(message, methodName);
        // Reflection wraps an exception thrown by the target method in a
        // TargetInvocationException.
        return GetMethodByName(methodName).Method.Invoke(_implementor, arguments);
    }
}
