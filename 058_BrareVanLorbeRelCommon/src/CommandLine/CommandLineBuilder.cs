/*
 * Builds one Windows command-line string from an executable path and its arguments, quoting a
 * token only when it needs it. Each token passes through QuoteWindowsArgument, which leaves plain
 * tokens as they are, turns empty ones into a pair of quotes, and wraps the rest in quotes after
 * EscapeForCommandLine rewrites their backslashes and quotes. The escaper counts pending
 * backslashes, and the next character decides how many get written. Tokens are joined with single
 * spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrareVan.LorbeRel.Common.CommandLine;

public static class CommandLineBuilder
{
    private const char DefaultDivider = ' ';

    public static string BuildWindowsCommandLine(string executablePath, params string[] arguments)
    {
        // The cast sends this call to the collection overload; passed as a plain array, the
        // argument would match this params overload again and recurse forever.
        return BuildWindowsCommandLine(executablePath, (IReadOnlyCollection<string>)arguments);
    }

    public static string BuildWindowsCommandLine(string executablePath, IReadOnlyCollection<string> arguments)
    {
        // A null or empty path returns an empty string, and the arguments are then ignored.
        if (string.IsNullOrEmpty(executablePath))
        {
            return string.Empty;
        }

        var quotedExecutablePath = QuoteWindowsArgument(executablePath);
        var quotedArguments = arguments.Select(QuoteWindowsArgument);
        var quotedTokens = new List<string> { quotedExecutablePath };
        quotedTokens.AddRange(quotedArguments);
        return String.Join(DefaultDivider, quotedTokens.ToArray());
    }

    private const char BackslashCharacter = '\\';
    private const char QuoteCharacter = '"';
    /// <summary>
    /// Any of these characters, or a trailing backslash (see NeedsQuoting), forces the token to be
    /// quoted.
    /// </summary>
    private static readonly char[] _charactersThatRequireQuoting = [DefaultDivider, '\t', '\n', QuoteCharacter];
    private const string EmptyArgumentToken = "\"\"";

    private static string QuoteWindowsArgument(string argumentToken)
    {
        if (argumentToken.Length == 0)
        {
            return EmptyArgumentToken;
        }

        return !NeedsQuoting(argumentToken) ? argumentToken : '"' + EscapeForCommandLine(argumentToken) + '"';
    }

    // Escape a token for passing as a command line argument the same way the C runtime does it.
    private static string EscapeForCommandLine(string argumentToken)
    {
        var stringBuilder = new StringBuilder();
        var pendingBackslashesCount = 0;
        using var enumerator = argumentToken.GetEnumerator();
        // A backslash is literal unless a quote follows it, so backslashes are held back until the
        // next character shows which rule applies.
        while (enumerator.MoveNext())
        {
            var current = enumerator.Current;
            switch (current)
            {
                case '"':
                    AppendEscapedQuote(stringBuilder, pendingBackslashesCount);
                    pendingBackslashesCount = 0;
                    break;
                case '\\':
                    ++pendingBackslashesCount;
                    break;
                default:
                    pendingBackslashesCount = FlushPendingBackslashes(stringBuilder, pendingBackslashesCount);
                    stringBuilder.Append(current);
                    break;
            }
        }

        AppendTrailingBackslashes(stringBuilder, pendingBackslashesCount);
        return stringBuilder.ToString();
    }

    private static int FlushPendingBackslashes(StringBuilder builder, int pendingBackslashesCount)
    {
        if (pendingBackslashesCount == 0)
        {
            return 0;
        }

        builder.Append('\\', pendingBackslashesCount);
        return 0;
    }

    private static StringBuilder AppendEscapedQuote(StringBuilder builder, int pendingBackslashesCount)
    {
        // Each pending backslash is doubled and one more escapes the quote, so 2n+1 in total; for
        // example a\"b becomes a\\\"b.
        return builder.Append('\\', pendingBackslashesCount * 2 + 1).Append('"');
    }

    private static void AppendTrailingBackslashes(StringBuilder builder, int pendingBackslashesCount)
    {
        if (pendingBackslashesCount <= 0)
        {
            return;
        }

        // The closing quote comes right after these, so they are doubled; for example dir\ becomes
        // "dir\\".
        builder.Append('\\', pendingBackslashesCount * 2);
    }

    private static bool NeedsQuoting(string argumentToken)
    {
        return argumentToken.EndsWith(BackslashCharacter) ||
               argumentToken.IndexOfAny(_charactersThatRequireQuoting) >= 0;
    }
}
