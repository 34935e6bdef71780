using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BrareVan.ErrorDrain.Types;

/// <summary>
/// Holds and stores stack trace details.
/// </summary>
/// <param name="MethodSignature">Method where problem occurred</param>
/// <param name="FileName">File where method is defined</param>
/// <param name="LineNumber">Line number in file</param>
public record struct MethodCallInfo(string MethodSignature, string? FileName, int LineNumber)
{
    /// <summary>Field separator used in the CSV storage format (exceedingly rare in method signatures).</summary>
    internal const char FieldSeparator = ';';

    internal const string StackBoundaryPrevious = "--- End of stack trace from previous location ---";
    internal const string StackBoundaryInner = "--- End of inner exception stack trace ---";
    internal const string NamespaceExceptionServices = "System.Runtime.ExceptionServices";
    internal const string NamespaceCompilerServices = "System.Runtime.CompilerServices";

    /// <summary>
    /// Returns a new value on each access; signature matches ReflectionExtensions.Unknown.
    /// </summary>
    public static MethodCallInfo Empty => new("<unknown>", null, 0);

    public readonly bool IsDotnetServicesNamespace()
        => MethodSignature.StartsWith(NamespaceExceptionServices, StringComparison.InvariantCultureIgnoreCase)
        || MethodSignature.StartsWith(NamespaceCompilerServices, StringComparison.InvariantCultureIgnoreCase);

    /// <summary>True when the frame is a method call rather than a marker (signature starts with a letter).</summary>
    public readonly bool IsMethod() => MethodSignature.Length > 0 && char.IsLetter(MethodSignature[0]);

    public override readonly string ToString() => AppendTo(new StringBuilder()).ToString();

    public readonly StringBuilder AppendTo(StringBuilder sb)
    {
        if (!IsMethod())
        {
            sb.Append(MethodSignature);
            return sb;
        }

        sb.Append("at ");
        sb.Append(MethodSignature);
        if (FileName != null)
        {
            sb.Append(" in ");
            sb.Append(FileName);
            // A line number is shown only along with a file name.
            if (LineNumber != 0)
            {
                sb.Append(":line ");
                sb.Append(LineNumber);
            }
        }

        return sb;
    }

    public static StringBuilder AppendTo(StringBuilder sb, MethodCallInfo[] infos)
    {
        for (var i = 0; i < infos.Length; i++)
        {
            infos[i].AppendTo(sb);
            if (i < infos.Length - 1)
                sb.AppendLine();
        }
        return sb;
    }

    /// <summary>
    /// Serializes the frame as either:
    /// - method with file info:<br/>
    /// <tt>{MethodSignature};{FileName};{LineNumber}</tt><br/>
    /// - method with no file info:<br/>
    /// <tt>{MethodSignature};;0</tt><br/>
    /// - special frame call info type<br/>
    /// <tt>MethodSignature</tt>
    /// </summary>
    /// <param name="sb">Buffer to append CSV to</param>
    public readonly StringBuilder AppendAsCSV(StringBuilder sb)
    {
        if (!IsMethod())
        {
            sb.Append(MethodSignature);
            return sb;
        }

        sb.Append(MethodSignature);
        sb.Append(FieldSeparator);
        sb.Append(FileName ?? "");
        sb.Append(FieldSeparator);
        sb.Append(LineNumber);
        return sb;
    }

    /// <summary>
    /// Only the file name is kept and directories are dropped; without debug info the file is null
    /// and the line is 0.
    /// </summary>
    public static MethodCallInfo From(StackFrame frame)
    {
        var method = frame.GetMethod();
        var file = Path.GetFileName(frame.GetFileName());
        var line = frame.GetFileLineNumber();
        return new MethodCallInfo(method?.GetFullSignature() ?? ReflectionExtensions.Unknown, file, line);
    }

    /// <summary>
    /// Any kind other than InnerException, including AggregateException, produces the "previous
    /// location" marker.
    /// </summary>
    public static MethodCallInfo From(StackBoundaryKind type)
        => type switch
        {
            StackBoundaryKind.InnerException => new MethodCallInfo(StackBoundaryInner, null, 0),
            _ => new MethodCallInfo(StackBoundaryPrevious, null, 0),
        };

    /// <summary>
    /// Splits on Environment.NewLine only, so text written on a platform with a different newline
    /// parses as a single line. Empty lines are skipped.
    /// </summary>
    public static MethodCallInfo[] FromCSV(string csvString)
    {
        var frames = new List<MethodCallInfo>();
        ReadOnlySpan<char> span = csvString.AsSpan();
        var newline = Environment.NewLine.AsSpan();

        var pos = 0;
        while (pos < span.Length)
        {
            // Once no separator remains, the rest of the text becomes the last line.
            var idx = span[pos..].IndexOf(newline);
            if (idx < 0) idx = span.Length - pos;

            var line = span.Slice(pos, idx);
            if (line.Length > 0)
                frames.Add(ParseFrameCSV(line));

            pos += idx + newline.Length;
        }

        return frames.ToArray();
    }

    /// <summary>
    /// Tolerates truncated lines: "M" gives (M, null, 0), "M;f" gives (M, f, 0), and "M;;x" gives
    /// (M, null, 0) because x is not a number.
    /// </summary>
    public static MethodCallInfo ParseFrameCSV(in ReadOnlySpan<char> line)
    {
        var remainingChunk = line.TakeUntil(FieldSeparator, out var methodChunk);
        var method = methodChunk.ToString();
        if (remainingChunk.Length == 0)
            return new MethodCallInfo(method, null, 0);

        var remainingChunk2 = remainingChunk.TakeUntil(FieldSeparator, out var fileChunk);
        // An empty file field maps back to null, mirroring AppendAsCSV writing null as "".
        var file = fileChunk.Length > 0 ? Path.GetFileName(fileChunk.ToString()) : null;
        if (remainingChunk2.Length == 0)
            return new MethodCallInfo(method, file, 0);

        remainingChunk2.TakeUntil(FieldSeparator, out var lineChunk);
        if (!int.TryParse(lineChunk, out var numericLine))
            numericLine = 0;

        return new MethodCallInfo(method, file, numericLine);
    }

    /// <summary>
    /// Walks the full exception chain and produces a flat frame array with boundary markers inserted
    /// between each part, mirroring how <see cref="Exception.StackTrace"/> reads in the debugger.
    /// </summary>
    public static MethodCallInfo[] FromException(Exception ex, bool needFileInfo)
    {
        var frames = new List<MethodCallInfo>();
        ex.Walk(
            exception => frames.AddRange(exception.AsCallInfo(needFileInfo)),
            boundary => frames.Add(From(boundary)));
        return frames.ToArray();
    }
}
