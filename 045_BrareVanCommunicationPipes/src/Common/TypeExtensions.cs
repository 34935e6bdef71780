/*
 * Uses reflection to check whether a named method returns a Task and to find that Task's result
 * type, so the method can be invoked generically. GetResultOfTaskType looks for IAsyncResult among
 * the return type's interfaces. It treats the first generic argument as the result type.
 */
namespace BrareVan.Communication.Pipes.Common;

using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

internal static class TypeExtensions
{
    private const string voidTaskResultTypeName = "VoidTaskResult";

    /// <summary>
    /// Type.GetMethod looks up public methods by name only, so an overloaded name raises an
    /// AmbiguousMatchException.
    /// </summary>
    internal static Type GetTypeOfGenericTask(this Type targetType, string methodName)
    {
        MethodInfo method = targetType.GetMethod(methodName)
            ?? throw new InvalidOperationException(
                $"Cannot find method {targetType.GetReadableName()}.{methodName}(...)");

        TaskTypeDescription retType = method.ReturnType.GetResultOfTaskType();

        // Any return type that does not implement IAsyncResult is rejected before its result type
        // is used.
        if (!retType.IsTask)
        {
            throw new InvalidOperationException(
                $"Cannot execute but Task and Task<T> methods. Trying to invoke: {targetType.GetReadableName()}.{methodName}(...)");
        }
        return retType.TaskType!;
    }

    // https://stackoverflow.com/questions/54762885/cast-or-return-default-value-result-of-task-dynamically-to-task-of-default-value
    // https://codereview.stackexchange.com/a/174291   
    public static TaskTypeDescription GetResultOfTaskType(this Type returnType)
    {
        // Get a value for the is_task property
        bool isTask = returnType.GetInterfaces().FirstOrDefault(t => t == typeof(IAsyncResult)) != null;

        // Non-generic Task has no generic arguments, and a Task whose argument is named
        // VoidTaskResult is also treated as having no result; both give a null TaskType.
        Type[] genericArguments = returnType.GetGenericArguments();
        if (genericArguments.Length == 0 || genericArguments[0].Name == voidTaskResultTypeName)
        {
            // TaskType is not provided
            return new(isTask, null);
        }
        else
        {
            // Get the first of the generic arguments e.g. for Task<Boolean> will return Boolean
            Type taskType = genericArguments[0];
            // Example: Task<Boolean> gives IsTask true with TaskType Boolean.
            return new(isTask, taskType);
        }
    }


    /// <summary>
    /// IsTask reports whether the type implements IAsyncResult; TaskType is the result type, or
    /// null when there is none.
    /// </summary>
    internal record struct TaskTypeDescription(bool IsTask, Type? TaskType);
}
