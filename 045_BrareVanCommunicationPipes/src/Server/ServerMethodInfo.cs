using System.Reflection;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.Server;

/// <summary>
/// Holds minimal needed infomarmation about <see cref="MethodInfo"/>.
/// </summary>
internal sealed class ServerMethodInfo
{
    /// <summary>
    /// Parameter types in declaration order, so index i of the incoming arguments maps to parameter
    /// i.
    /// </summary>
    private readonly Type[] _argumentTypes;

    public ServerMethodInfo(MethodInfo method)
    {
        Method = method;
        ReturnType = method.ReturnType;
        _argumentTypes = method.GetParameters().SelectAs((par) => par.ParameterType);
    }

    public MethodInfo Method { get; }

    public Type ReturnType { get; }

    internal object?[] GetParamsDeserialized(string?[] args)
    {
        // Pre-allocated constant array
        if (_argumentTypes.Length == 0)
        {
            return Array.Empty<object?>();
        }

        var deserialized = new object?[_argumentTypes.Length];
        for (int i = 0; i < _argumentTypes.Length; i++)
        {
            // Missing trailing arguments are treated like a null argument rather than failing on
            // index.
            var data = i < args.Length ? args[i] : null;

            deserialized[i] = GetParamValueDeserialized(data, _argumentTypes[i]);
        }

        return deserialized;
    }

    /// <summary>
    /// Takes serialized to string value and deserializes it back to it's type.
    /// </summary>
    private static object? GetParamValueDeserialized(string? argumentValue, Type methodArgType)
    {
        if (argumentValue is not null)
        {
            // Arguments are json strings.
            return System.Text.Json.JsonSerializer.Deserialize(argumentValue, methodArgType);
        }

        // A null value for a value type yields its default instance.
        if (methodArgType.IsValueType)
        {
            return Activator.CreateInstance(methodArgType);
        }

        // Reference and by-ref parameter types get null.
        return null;
    }
}
