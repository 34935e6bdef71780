/*
 * Extension methods on ILogger that time a block of code. Each one logs a start line, runs the
 * block, and logs the elapsed time from a finally, so the end line appears even when the block
 * throws, and the exception still reaches the caller. Four overloads do the timing: sync void,
 * sync with result, async, and async with result. The others wrap their arguments in a closure and
 * forward to one of these four.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Diagnostics.Tracing;

public static class Tracer
{
    public static void Time(
        this ILogger logger,
        string blockName,
        Action action)
    {
        // The stopwatch is created before the try so the finally can always stop it and read it,
        // even if the start log throws.
        var stopwatch = new Stopwatch();

        try
        {
            logger.LogInformation("Executing `{blockName}`...", blockName);
            stopwatch.Start();
            action();
        }
        finally
        {
            stopwatch.Stop();
            // ElapsedMilliseconds is a whole number of milliseconds, so F3 only adds zeros: a 12.7
            // ms run is logged as 12.000.
            logger.LogInformation("Execution of `{blockName}` complete. Time taken: {time:F3} ms.",
                blockName, stopwatch.ElapsedMilliseconds);
        }
    }

    /// <summary>
    /// The ? on an unconstrained TResult is only a nullability note; for value types the result is
    /// TResult itself, not Nullable.
    /// </summary>
    public static TResult? Time<TResult>(
        this ILogger logger,
        string blockName,
        Func<TResult> action)
    {
        var stopwatch = new Stopwatch();

        try
        {
            logger.LogInformation("Executing `{blockName}`...", blockName);
            stopwatch.Start();
            return action();
        }
        finally
        {
            stopwatch.Stop();
            logger.LogInformation("Execution of `{blockName}` complete. Time taken: {time:F3} ms.",
                blockName, stopwatch.ElapsedMilliseconds);
        }
    }

    public static async Task Time(
        this ILogger logger,
        string blockName,
        Func<Task> action)
    {
        var sw = new Stopwatch();

        try
        {
            logger.LogInformation("Executing `{blockName}`...", blockName);
            sw.Start();
            // The await sits inside the try, so the logged time covers the whole asynchronous
            // operation, and a faulted task is logged before its exception is rethrown.
            await action();
        }
        finally
        {
            sw.Stop();
            logger.LogInformation("Execution of `{blockName}` complete. Time taken: {time:F3} ms.", blockName,
                sw.ElapsedMilliseconds);
        }
    }

    public static async Task<TResult?> Time<TResult>(
        this ILogger logger,
        string blockName,
        Func<Task<TResult>> action)
    {
        var sw = new Stopwatch();

        try
        {
            logger.LogInformation("Executing `{blockName}`...", blockName);
            sw.Start();
            // As in the async void overload, timing runs until the task completes, and its result
            // is passed through unchanged.
            return await action();
        }
        finally
        {
            sw.Stop();
            logger.LogInformation("Execution of `{blockName}` complete. Time taken: {time:F3} ms.", blockName,
                sw.ElapsedMilliseconds);
        }
    }

    public static void Time<T>(
        this ILogger logger,
        string blockName,
        Action<T> action,
        T param1)
    {
        // The arguments are evaluated by the caller before this call, so their cost is not part of
        // the timed block.
        Time(logger, blockName, () => action(param1));
    }

    public static void Time<T1, T2>(
        this ILogger logger,
        string blockName,
        Action<T1, T2> action,
        T1 param1,
        T2 param2)
    {
        Time(logger, blockName, () => action(param1, param2));
    }

    public static void Time<T1, T2, T3>(
        this ILogger logger,
        string blockName,
        Action<T1, T2, T3> action,
        T1 param1,
        T2 param2,
        T3 param3)
    {
        Time(logger, blockName, () => action(param1, param2, param3));
    }

    public static async Task Time<T>(
        this ILogger logger,
        string blockName,
        Func<T, Task> action,
        T param1)
    {
        // The lambda returns a Task, so overload resolution picks the Func<Task> overload, and the
        // timing covers the awaited work, not just the call that starts it.
        await Time(logger, blockName, () => action(param1));
    }

    public static async Task Time<T1, T2, T3, T4>(
        this ILogger logger,
        string blockName,
        Func<T1, T2, T3, T4, Task> action,
        T1 param1,
        T2 param2,
        T3 param3,
        T4 param4)
    {
        await Time(logger, blockName, () => action(param1, param2, param3, param4));
    }

    public static TResult? Time<T, TResult>(
        this ILogger logger,
        string blockName,
        Func<T, TResult> action,
        T param1)
    {
        // The lambda returns TResult, so this forwards to the Func<TResult> overload.
        return Time(logger, blockName, () => action(param1));
    }

    public static TResult? Time<T1, T2, TResult>(
        this ILogger logger,
        string blockName,
        Func<T1, T2, TResult> action,
        T1 param1,
        T2 param2)
    {
        return Time(logger, blockName, () => action(param1, param2));
    }

    public static TResult? Time<T1, T2, T3, TResult>(
        this ILogger logger,
        string blockName,
        Func<T1, T2, T3, TResult> action,
        T1 param1,
        T2 param2,
        T3 param3)
    {
        return Time(logger, blockName, () => action(param1, param2, param3));
    }

    public static async Task<TResult?> Time<T, TResult>(
        this ILogger logger,
        string blockName,
        Func<T, Task<TResult>> action,
        T param1)
    {
        // Func<Task<TResult>> is more specific than Func<TResult>, so this binds to the awaiting
        // overload rather than timing only the task's creation.
        return await Time(logger, blockName, () => action(param1));
    }

    public static async Task<TResult?> Time<T1, T2, TResult>(
        this ILogger logger,
        string blockName,
        Func<T1, T2, Task<TResult>> action,
        T1 param1,
        T2 param2)
    {
        return await Time(logger, blockName, () => action(param1, param2));
    }
}
