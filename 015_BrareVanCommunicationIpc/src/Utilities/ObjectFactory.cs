/*
 * Creates T through Assembly.CreateInstance, passing args to a matching non-public instance
 * constructor, and returns null if the type is not found.
 */
using System.Reflection;

namespace BrareVan.Communication.Ipc.Utilities;

internal static class ObjectFactory
{
    public static T CreateInstance<T>(params object[] args)
    {
        var type = typeof(T);

        return (T)type.Assembly.CreateInstance(
            type.FullName,
            false,
            BindingFlags.Instance | BindingFlags.NonPublic,
            null,
            args,
            null,
            null);
    }
}
