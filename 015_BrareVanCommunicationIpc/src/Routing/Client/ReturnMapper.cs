using System;
using System.Reflection;
using System.Threading.Tasks;

namespace BrareVan.Communication.Ipc.Routing.Client;

/// <summary>Turns the pending answer of a routed call into what the interface method returns, through a task mapper's MapTask / MapTaskOfT.</summary>
internal static class ReturnMapper
{
    public static object? Map(object call, object request, MethodInfo mapTask, MethodInfo mapTaskOfT, Type returnType)
    {
        if (returnType == typeof(Task))
        {
            return mapTask.Invoke(null, [call, request]);
        }

        if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
        {
            return mapTaskOfT.MakeGenericMethod(returnType.GetGenericArguments()[0]).Invoke(null, [call, request]);
        }

        // A synchronous method waits for the answer.
        var task = (Task)(returnType == typeof(void)
            ? mapTask.Invoke(null, [call, request])
            : mapTaskOfT.MakeGenericMethod(returnType).Invoke(null, [call, request]))!;
        task.GetAwaiter().GetResult();
        return returnType == typeof(void) ? null : task.GetType().GetProperty(nameof(Task<object>.Result))!.GetValue(task);
    }
}
