// Stands in for ImpromptuInterface (the served 6.2.2 is for .NET Framework and fails on net10.0 at its first proxy): ActLike and IActLikeProxy over DispatchProxy, the members 015 and 164 call.
using System;
using System.Dynamic;
using System.Reflection;

namespace BrareVan.Communication.Ipc.Routing.Client;

/// <summary>An interface proxy made by <see cref="Impromptu.ActLike{T}"/>; <see cref="Original"/> is the object behind it.</summary>
public interface IActLikeProxy
{
    dynamic Original { get; }
}

/// <summary>
/// Replaces ImpromptuInterface's ActLike with a <see cref="DispatchProxy"/>: every call of the
/// interface goes to the <see cref="DynamicObject"/>'s TryInvokeMember.
/// </summary>
public static class Impromptu
{
    public static T ActLike<T>(DynamicObject original) where T : class
    {
        var proxy = DispatchProxy.Create<T, ActLikeProxy>();
        ((ActLikeProxy)(object)proxy).Target = original;
        return proxy;
    }

    public class ActLikeProxy : DispatchProxy, IActLikeProxy
    {
        internal DynamicObject Target = null!;

        public dynamic Original => Target;

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod!.DeclaringType == typeof(IActLikeProxy))
            {
                return Target;
            }

            return Target.TryInvokeMember(new NameBinder(targetMethod.Name, args?.Length ?? 0), args, out var result)
                ? result
                : throw new MissingMethodException(Target.GetType().Name, targetMethod.Name);
        }
    }

    private sealed class NameBinder(string name, int argumentCount) : InvokeMemberBinder(name, false, new CallInfo(argumentCount))
    {
        public override DynamicMetaObject FallbackInvoke(DynamicMetaObject target, DynamicMetaObject[] args, DynamicMetaObject? errorSuggestion) =>
            throw new NotSupportedException();

        public override DynamicMetaObject FallbackInvokeMember(DynamicMetaObject target, DynamicMetaObject[] args, DynamicMetaObject? errorSuggestion) =>
            throw new NotSupportedException();
    }
}
