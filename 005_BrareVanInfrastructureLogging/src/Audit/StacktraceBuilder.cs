/*
 * Produces a stack-trace string for an exception. It returns an empty string for null and the
 * sanitized StackTrace when there is no inner exception. For a chain, it builds one text covering
 * every exception, innermost first, and passes it to the sanitizer before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BrareVan.Infrastructure.Logging.Sanitization;

namespace BrareVan.Infrastructure.Logging.Audit;

internal static class StacktraceBuilder
{
    public static string Build(Exception? exception, ITextSanitizer sanitizer)
    {
        if (exception == null)
        {
            return string.Empty;
        }

        if (exception.InnerException == null)
        {
            return sanitizer.Sanitize(exception.StackTrace);
        }

        var stacktrace = BuildStacktrace(exception);
        sanitizer.Sanitize(stacktrace);
        return stacktrace.ToString();
    }

    private static StringBuilder BuildStacktrace(Exception rootException)
    {
        // A rough estimate for stack trace length
        var builder = new StringBuilder(1024);

        // The walk yields exceptions outer to inner, and Reverse puts the innermost first. For
        // example, A wrapping B gives B's block, then the separator, then A's block.
        foreach (var exception in GetExceptions(rootException).Reverse())
        {
            // The separator goes only between blocks, never before the first one.
            if (builder.Length > 0)
            {
                builder.AppendLine().AppendLine("--- End of inner exception stack trace ---");
            }

            // Each block holds a blank line, the short type name, the quoted message and that
            // exception's own stack trace.
            builder
                .AppendLine()
                .Append(exception.GetType().Name)
                .Append(' ')
                .Append('"')
                .Append(exception.Message)
                .Append('"')
                .AppendLine()
                .AppendLine(exception.StackTrace);
        }

        return builder;
    }

    /// <summary>
    /// Lazily follows InnerException from the given exception until it reaches null.
    /// </summary>
    private static IEnumerable<Exception> GetExceptions(Exception exception)
    {
        var currentException = exception;
        while (currentException != null)
        {
            yield return currentException;
            currentException = currentException.InnerException;
        }
    }
}
