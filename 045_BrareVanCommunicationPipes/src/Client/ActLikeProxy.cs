using System.Dynamic;
using System.Reflection;

namespace BrareVan.Communication.Pipes.Client;

/// <summary>
/// Lets a <see cref="DynamicObject"/> stand behind interface <c>T</c> (in place of ImpromptuInterface's
/// ActLike): every interface call goes to <see cref="DynamicObject.TryInvokeMember"/>.
/// </summary>
public class ActLikeProxy : DispatchProxy
{
    private DynamicObject _target = null!;

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
    {
        var binder = new NameBinder(targetMethod!.Name, args?.Length ?? 0);
        return _target.TryInvokeMember(binder, args, out var result)
            ? result
            : throw new InvalidOperationException($"'{targetMethod.Name}' could not be invoked.");
    }

    internal static T Create<T>(DynamicObject target) where T : class
    {
        var proxy = DispatchProxy.Create<T, ActLikeProxy>();
        ((ActLikeProxy)(object)proxy)._target = target;
        return proxy;
    }

    private sealed class NameBinder(string name, int argumentCount) : InvokeMemberBinder(name, false, new CallInfo(argumentCount))
    {
        public override DynamicMetaObject FallbackInvoke(DynamicMetaObject target, DynamicMetaObject[] args, DynamicMetaObject? errorSuggestion) =>
            throw new NotSupportedException();

        public override DynamicMetaObject FallbackInvokeMember(DynamicMetaObject target, DynamicMetaObject[] args, DynamicMetaObject? errorSuggestion) =>
            throw new NotSupportedException();
    }
}

internal static class ActLikeExtensions
{
    internal static T ActLike<T>(this DynamicObject target) where T : class => ActLikeProxy.Create<T>(target);
}
