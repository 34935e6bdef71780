/*
 * Checks before IPC whether a type can go through JSON, and throws PipeInvalidOperationException
 * naming the root type when it cannot. Types whose TypeCode is not Object pass at once.
 * Interfaces, the listed types and Task<T> are rejected. Array elements, List<T> elements and
 * public instance properties without JsonIgnore are checked recursively. A per-thread set of the
 * types being walked stops the recursion for self-referencing types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.PubSub;

internal static class PubSubTypeValidator
{
    /// <summary>
    /// Matched by exact type equality, so derived types are not caught here. Task&lt;T&gt; is
    /// generic and is rejected separately.
    /// </summary>
    public static readonly Type[] NotSerializableTypes = new[]
    {
        typeof(Task),
        typeof(IPAddress),
        typeof(Type),
        typeof(CancellationToken)
    };

    /// <summary>
    /// ThreadStatic keeps concurrent checks on different threads apart. The set is created lazily
    /// with ??= because a field initializer would run on only one thread.
    /// </summary>
    [ThreadStatic]
    private static HashSet<Type>? _typesInProgress;

    public static void ThrowWhenTypeIsNotJsonSerializable(Type type)
    {
        ThrowWhenTypeIsNotSerializable(type, type);
    }

    private static void ThrowWhenTypeIsNotSerializable(this Type typeToSerialize, Type? parentType = null)
    {
        // Enums report their underlying type code, so they pass here along with primitives,
        // string, decimal and DateTime.
        var triviallySerializableType = Type.GetTypeCode(typeToSerialize);
        if (triviallySerializableType != TypeCode.Object)
        {
            return;
        }

        if (typeToSerialize.IsInterface)
        {
            ThrowServerError("Cannot serialize interface type in JSON.", parentType);
        }

        if (typeToSerialize.IsArray)
        {
            var elementType = typeToSerialize.GetElementType()!;
            ThrowWhenTypeIsNotSerializable(elementType, parentType);

            return;
        }

        if (NotSerializableTypes.Contains(typeToSerialize))
        {
            ThrowServerError($"IPC cannot serialize '{typeToSerialize.GetReadableName()}'.", parentType);
        }

        // For non-generic types, public properties are checked recursively. A type already being
        // checked further up the walk is skipped, so self-referencing property types terminate.
        if (!typeToSerialize.IsGenericType)
        {
            // Add returns false when the type is already being walked higher up, so a property of
            // the containing type's own type ends the walk.
            if (!(_typesInProgress ??= new HashSet<Type>()).Add(typeToSerialize))
            {
                return;
            }

            try
            {
                ThrowIfPropertiesOfObjectAreNotSerializable(typeToSerialize, parentType);
            }
            finally
            {
                // Removing the type in finally lets a later, unrelated check on this thread walk
                // the same type again, even after an exception.
                _typesInProgress.Remove(typeToSerialize);
            }
            return;
        }

        // For generic types, only Task<> is rejected and only List<> has its element type checked;
        // any other generic type returns with no further checks.
        if (typeToSerialize.GetGenericTypeDefinition() == typeof(Task<>))
        {
            ThrowServerError("IPC cannot serialize Tasks themselves.", parentType);
        }

        ThrowWhenGenericTypeOfTIsNotSerializable(typeToSerialize, typeof(List<>), parentType);
    }

    private static void ThrowIfPropertiesOfObjectAreNotSerializable(Type typeToSerialize, Type? parentType)
    {
        foreach (var prop in typeToSerialize.GetProperties())
        {
            // Static properties are skipped, judged by the first accessor's IsStatic when the
            // property is readable.
            if (prop.CanRead && prop.GetAccessors(nonPublic: true)[0].IsStatic)
            {
                continue;
            }

            if (prop.GetCustomAttribute<JsonIgnoreAttribute>() != null)
            {
                continue;
            }

            try
            {
                // The nested check runs without a parent type. The catch rewraps its message with
                // the property's type and name and the root parent, so deeper failures appear as
                // nested "Reason" texts.
                ThrowWhenTypeIsNotSerializable(prop.PropertyType);
            }
            catch (Exception e)
            {
                ThrowServerError(
                    $"IPC cannot serialize property: {prop.PropertyType.GetReadableName()} {prop.Name}. Reason: '{e.Message}'",
                    parentType
                );
            }
        }
    }

    private static void ThrowServerError(string errorMessage, Type? parentType)
    {
        // With a null parent the message is left as is; otherwise the parent's readable name is
        // appended.
        throw new PipeInvalidOperationException(parentType == null ? errorMessage : $"{errorMessage}. Parent type: {parentType.GetReadableName()}");
    }

    private static void ThrowWhenGenericTypeOfTIsNotSerializable(
        this Type targetType,
        Type genericTargetType,
        Type? parentType
    )
    {
        // Only the first generic argument is checked, which for List<T> is its element type.
        if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == genericTargetType)
        {
            targetType.GetGenericArguments()[0].ThrowWhenTypeIsNotSerializable(parentType);
        }
    }
}
