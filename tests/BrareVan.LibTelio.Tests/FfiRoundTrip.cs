using System.Collections;
using System.Reflection;

namespace BrareVan.LibTelio.Tests;

/// <summary>
/// Every record, enum member and union variant of a binding (named by its stream type), written, read back
/// and written again through its own converters: the bytes match and the read takes all of them.
/// </summary>
internal static class FfiRoundTrip
{
    public static int All(Type streamType)
    {
        var ns = streamType.Namespace;
        var count = 0;
        foreach (var converter in streamType.Assembly.GetTypes().Where(t => t.Namespace == ns && !t.IsAbstract && !t.ContainsGenericParameters && RustBufferType(t) != null))
        {
            var type = RustBufferType(converter)!;
            // Errors only flow from the library (flat ones are lowered without their message), and
            // objects are native handles: neither is round-tripped.
            if (typeof(Exception).IsAssignableFrom(type) || typeof(IDisposable).IsAssignableFrom(type))
                continue;
            var instance = converter.GetField("INSTANCE", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null)
                ?? throw new AssertionException(converter.Name + " has no INSTANCE");
            foreach (var value in Samples(Nullable.GetUnderlyingType(type) ?? type))
            {
                var bytes = Write(instance, type, streamType, value);
                var stream = Activator.CreateInstance(streamType, new MemoryStream(bytes))!;
                object? back;
                try { back = converter.GetMethod("Read")!.Invoke(instance, [stream]); }
                catch (TargetInvocationException e) { throw new AssertionException($"{converter.Name} reading {value}", e.InnerException); }
                Assert.That(streamType.GetMethod("HasRemaining")!.Invoke(stream, null), Is.False, converter.Name);
                Assert.That(Write(instance, type, streamType, back), Is.EqualTo(bytes), converter.Name);
                count++;
            }
        }

        return count;
    }

    private static Type? RustBufferType(Type? type)
    {
        for (; type != null; type = type.BaseType)
            if (type.IsGenericType && type.GetGenericTypeDefinition().Name == "FfiConverterRustBuffer`1")
                return type.GetGenericArguments()[0];
        return null;
    }

    private static byte[] Write(object converter, Type type, Type streamType, object? value)
    {
        var memory = new MemoryStream();
        converter.GetType().GetMethod("Write", [type, streamType])!.Invoke(converter, [value, Activator.CreateInstance(streamType, memory)]);
        return memory.ToArray();
    }

    // Every member of an enum, every concrete variant of a union (its nested subclasses), else one record.
    private static IEnumerable<object?> Samples(Type type) =>
        type.IsEnum ? Enum.GetValues(type).Cast<object?>()
        : Variants(type).Any() ? Variants(type).Select(Sample)
        : [Sample(type)];

    private static IEnumerable<Type> Variants(Type type) => type.GetNestedTypes().Where(t => !t.IsAbstract && type.IsAssignableFrom(t));

    private static object? Sample(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string)) return "s";
        if (type == typeof(bool)) return true;
        if (type == typeof(byte[])) return new byte[] { 1, 2 };
        if (type.IsEnum) return Enum.GetValues(type).GetValue(Enum.GetValues(type).Length - 1);
        if (type.IsPrimitive) return Convert.ChangeType(1, type);
        if (type.IsArray) return Array.CreateInstance(type.GetElementType()!, 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type)!;
            list.Add(Sample(type.GetGenericArguments()[0]));
            return list;
        }

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            var map = (IDictionary)Activator.CreateInstance(type)!;
            map.Add(Sample(type.GetGenericArguments()[0])!, Sample(type.GetGenericArguments()[1]));
            return map;
        }

        if (Variants(type).Any()) return Sample(Variants(type).First());
        var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        return constructor == null ? Activator.CreateInstance(type) : constructor.Invoke(constructor.GetParameters().Select(p => Sample(p.ParameterType)).ToArray());
    }
}
