/*
 * Validates at registration that a served interface can travel over IPC as JSON and that the
 * implementation exposes its methods publicly by name. Each interface method's return type must be
 * Task, Task<T> or a non-generic type. Every parameter and result type is checked recursively
 * through arrays, List<T> and public properties, and a thread-local set of types under check
 * breaks cycles. Failures are raised as PipeInvalidOperationException, with the method's signature
 * appended where a method is involved.
 */
using System.Reflection;
using System.Text.Json.Serialization;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.PubSub;

namespace BrareVan.Communication.Pipes.Server;

public static class ServeIsValidImplementation
{
    /// <summary>
    /// Thread-static so parallel registrations keep separate in-progress sets. It is created lazily
    /// because a thread-static initializer runs on one thread only.
    /// </summary>
    [ThreadStatic]
    private static HashSet<Type>? _typesBeingChecked;

    /// <summary>
    /// Order matters: the JSON check runs first and already throws for non-interfaces. After it,
    /// the instance must be non-null, and every interface method needs a public method of the same
    /// name on the instance's runtime type.
    /// </summary>
    public static void ThrowWhenNotCompatible(Type interfaceType, object instance)
    {
        ThrowWhenInterfaceNotCompatibleWithJson(interfaceType);

        if (instance == null)
        {
            ThrowServerError("Services implementation for type " + interfaceType.FullName + " has to be non-null.");
        }

        if (!interfaceType.IsInterface)
        {
            ThrowServerError("The type exposed is not an interface " + interfaceType.FullName);
        }

        Type instanceType = instance!.GetType();

        foreach (var methodInfo in interfaceType.GetMethods())
        {
            ThrowIfInterfaceMethodIsNotImplementedPubliclyInImplementation(interfaceType, instanceType, methodInfo);
        }
    }

    private static void ThrowWhenInterfaceNotCompatibleWithJson(Type targetInterface)
    {
        if (!targetInterface.IsInterface)
        {
            ThrowServerError($"Type: '${targetInterface.FullName}' is not an interface. IPC/JSON library allows targeting only interfaces. ");
        }

        foreach (var methodInfo in targetInterface.GetMethods())
        {
            ThrowWhenInterfaceMethodNotCompatible(methodInfo);
        }
    }

    private static void ThrowWhenInterfaceMethodNotCompatible(MethodInfo methodInfo)
    {
        ThrowWhenReturnTypeIsNotJsonSerializable(methodInfo);

        foreach (var parameterInfo in methodInfo.GetParameters())
        {
            ThrowWhenTypeIsNotSerializable(parameterInfo.ParameterType, methodInfo);
        }
    }

    /// <summary>
    /// Rules by shape: a non-generic Task passes, and any other non-generic type must itself be
    /// serializable. A generic type must be Task&lt;T&gt; with a serializable T, so List&lt;int&gt;
    /// as a return type is rejected while Task&lt;List&lt;int&gt;&gt; passes. A failure in T's
    /// check is rethrown with a return-type prefix.
    /// </summary>
    private static void ThrowWhenReturnTypeIsNotJsonSerializable(MethodInfo methodInfo)
    {
        var returnType = methodInfo.ReturnType;
        if (!returnType.IsGenericType)
        {
            if (returnType == typeof(Task))
            {
                return;
            }

            ThrowWhenTypeIsNotSerializable(returnType, methodInfo);
        }
        else
        {
            if (!returnType.IsGenericType || returnType.GetGenericTypeDefinition() != typeof(Task<>))
            {
                ThrowServerError("Return type for IPC calls have to be a task. ", methodInfo);
            }

            try
            {
                ThrowWhenTypeIsNotSerializable(returnType.GetGenericArguments()[0], methodInfo);
            }
            catch (Exception ex)
            {
                ThrowServerError("Return type is not serializable. Reason: " + ex.Message + ".", methodInfo);
            }
        }
    }

    private static void ThrowWhenGenericTypeOfTIsNotSerializable(this Type targetType, Type genericTargetType, MethodInfo methodInfo)
    {
        if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == genericTargetType)
        {
            ThrowWhenTypeIsNotSerializable(targetType.GetGenericArguments()[0], methodInfo);
        }
    }

    /// <summary>
    /// Types whose TypeCode is not Object, such as primitives, string, enums, DateTime and decimal,
    /// pass at once.
    /// </summary>
    private static void ThrowWhenTypeIsNotSerializable(this Type typeToSerialize, MethodInfo methodInfo)
    {
        if (Type.GetTypeCode(typeToSerialize) != TypeCode.Object)
        {
            return;
        }

        if (typeToSerialize.IsInterface)
        {
            ThrowServerError("Cannot serialize the type for JSON : '$" + typeToSerialize.GetReadableName() + "'.", methodInfo);
        }

        // An array is rejected if its element type is.
        if (typeToSerialize.IsArray)
        {
            ThrowWhenTypeIsNotSerializable(typeToSerialize.GetElementType()!, methodInfo);
        }

        if (PubSubTypeValidator.NotSerializableTypes.Contains(typeToSerialize))
        {
            ThrowServerError("IPC cannot serialize '" + typeToSerialize.GetReadableName() + "'.", methodInfo);
        }

        // Non-generic classes are checked property by property; a type already being checked is
        // not entered again.
        if (!typeToSerialize.IsGenericType)
        {
            // For a class Node with a property Next of type Node, checking Node adds it to the
            // set. The Next property then re-enters with Node, Add returns false, and the
            // recursion stops. The removal in finally lets Node be checked again where it appears
            // elsewhere, for example in a sibling property.
            _typesBeingChecked ??= new HashSet<Type>();
            if (!_typesBeingChecked.Add(typeToSerialize))
            {
                return;
            }

            try
            {
                ThrowIfPropertiesOfObjectAreNotSerializable(typeToSerialize, methodInfo);
            }
            finally
            {
                _typesBeingChecked.Remove(typeToSerialize);
            }
        }
        else if (typeToSerialize.GetGenericTypeDefinition() == typeof(Task<>))
        {
            ThrowServerError("IPC cannot serialize Task themselves.", methodInfo);
        }
        else
        {
            // Among the remaining generic types, only List<T> has its element type checked; the
            // others pass as they are.
            ThrowWhenGenericTypeOfTIsNotSerializable(typeToSerialize, typeof(List<>), methodInfo);
        }
    }

    /// <summary>
    /// Static properties with a getter are skipped, as are [JsonIgnore] ones, matching what
    /// System.Text.Json leaves out. A failure in a property's type is rethrown naming the declaring
    /// type and the property, with the inner reason embedded.
    /// </summary>
    private static void ThrowIfPropertiesOfObjectAreNotSerializable(Type typeToSerialize, MethodInfo methodInfo)
    {
        var properties = typeToSerialize.GetProperties();
        foreach (var propertyInfo in properties)
        {
            if (propertyInfo.CanRead && propertyInfo.GetAccessors(true)[0].IsStatic)
            {
                continue;
            }

            if (propertyInfo.GetCustomAttribute<JsonIgnoreAttribute>() != null)
            {
                continue;
            }

            try
            {
                propertyInfo.PropertyType.ThrowWhenTypeIsNotSerializable(methodInfo);
            }
            catch (Exception ex)
            {
                ThrowServerError($"IPC cannot serialize property: {typeToSerialize.GetReadableName()} {propertyInfo.Name}'. Reason: '{ex.Message}'.");
            }
        }
    }

    /// <summary>
    /// Builds a readable signature for error messages. Parameters use the plain type name, so
    /// Add(int a, int b) on ICalc renders after "ICalc.Add" as "(Int32 a, Int32 b)".
    /// </summary>
    private static string SimpleMethodSignature(this MethodInfo methodInfo)
    {
        string returnTypeName = methodInfo.ReturnType.GetReadableName();
        string methodName = methodInfo.Name;
        var parameters = methodInfo.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name);
        string joinedParameters = string.Join(", ", parameters);
        return $"{returnTypeName} {methodInfo.DeclaringType!.Name}.{methodName}({joinedParameters})";
    }

    /// <summary>
    /// Lookup is by name only, matching how CachedImplementor dispatches. An overloaded name makes
    /// Type.GetMethod throw AmbiguousMatchException, which is reported as multiple public methods;
    /// any other reflection error is rewrapped with its message.
    /// </summary>
    private static void ThrowIfInterfaceMethodIsNotImplementedPubliclyInImplementation(Type interfaceType, Type instanceType, MethodInfo interfaceMethod)
    {
        try
        {
            if (instanceType.GetMethod(interfaceMethod.Name) == null)
            {
                ThrowServerError($"Method '{interfaceMethod.Name}' is defined as public by {interfaceType.Name} but it is not defined as such by implementor: {instanceType.FullName}. Make public this method signature!", interfaceMethod);
            }
        }
        catch (AmbiguousMatchException)
        {
            ThrowServerError($"Multiple public methods are named: '{interfaceMethod.Name}' in type: '{instanceType.FullName}'.", interfaceMethod);
        }
        catch (Exception ex)
        {
            ThrowServerError($"Error accessing this method: '{interfaceMethod.Name}' in type: '{instanceType.FullName}'. Message: '{ex.Message}'.", interfaceMethod);
        }
    }

    /// <summary>
    /// Overload for failures not tied to a single method; the other overload appends the method's
    /// signature.
    /// </summary>
    private static void ThrowServerError(string errorMessage)
    {
        throw new PipeInvalidOperationException(errorMessage);
    }

    private static void ThrowServerError(string errorMessage, MethodInfo methodInfo)
    {
        throw new PipeInvalidOperationException(errorMessage + " Method: " + methodInfo.SimpleMethodSignature());
    }
}
