using System.Reflection;
using System.Text.RegularExpressions;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Masks the user folder name in "X:\Users\name\..." paths of the message and stack trace of the
/// exception and its direct inner exception.
/// </summary>
public class ExceptionMessageSanitizer : IExceptionMessageSanitizer
{
    private const string SensitiveUserDataPattern = @"([A-Za-z]:\\Users\\)[^\\]+";
    private const string Replacement = "$1****";
    private const BindingFlags BindingAttributes = BindingFlags.Instance | BindingFlags.NonPublic;
    private static readonly FieldInfo? MessageField = typeof(Exception).GetField("_message", BindingAttributes);
    private static readonly FieldInfo? StackTraceField = typeof(Exception).GetField("_stackTraceString", BindingAttributes);
    private static readonly Regex SensitiveDataRegex = new(SensitiveUserDataPattern, RegexOptions.IgnoreCase);

    public void Sanitize(Exception exception)
    {
        foreach (var ex in new[] { exception, exception?.InnerException })
        {
            if (ex is null)
            {
                continue;
            }

            Replace(ex, ex.Message, MessageField);
            Replace(ex, ex.StackTrace, StackTraceField);
        }
    }

    private static void Replace(Exception exception, string? text, FieldInfo? field)
    {
        if (text is not null && SensitiveDataRegex.IsMatch(text))
        {
            field?.SetValue(exception, SensitiveDataRegex.Replace(text, Replacement));
        }
    }
}
