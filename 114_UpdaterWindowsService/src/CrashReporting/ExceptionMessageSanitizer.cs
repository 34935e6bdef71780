/*
 * Masks the user-name folder of Windows profile paths inside exception messages and stack traces.
 * Sanitize handles the given exception and its direct inner exception, and overwrites private
 * fields of System.Exception through reflection, so the exception object itself is changed in
 * place. Each text is tested first with the cached regex and rewritten only when it matches.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UpdaterWindowsService.CrashReporting
{
    public class ExceptionMessageSanitizer : IExceptionMessageSanitizer
    {
        private const string SensitiveUserDataPattern = @"([A-Za-z]:\\Users\\)[^\\]+";
        private const string Replacement = "$1****";
        private const BindingFlags BindingAttributes = BindingFlags.Instance | BindingFlags.NonPublic;
        private static readonly Type ExceptionType = typeof(Exception);

        /// <summary>
        /// If the runtime has no field of this name, GetField returns null and the ?. on SetValue
        /// turns masking into a no-op.
        /// </summary>
        private static readonly FieldInfo MessageField = ExceptionType.GetField(
            "_message",
            BindingAttributes);

        private static readonly FieldInfo StackTraceField = ExceptionType.GetField(
            "_stackTraceString",
            BindingAttributes);

        private readonly Regex _sensitiveDataRegex = new Regex(
            SensitiveUserDataPattern,
            RegexOptions.IgnoreCase);

        public void Sanitize(Exception exception)
        {
            SetSanitizedExceptionMessage(exception);
            SetSanitizedExceptionStackTrace(exception);

            // Only one level of nesting is cleaned, and deeper inner exceptions keep their text. A
            // null exception also returns here, because both helpers above already skip null.
            if (exception?.InnerException == null)
            {
                return;
            }

            SetSanitizedExceptionMessage(exception.InnerException);
            SetSanitizedExceptionStackTrace(exception.InnerException);
        }

        private static string SanitizeText(string message)
        {
            return Regex.Replace(message, SensitiveUserDataPattern, Replacement, RegexOptions.IgnoreCase);
        }

        private void SetSanitizedExceptionMessage(Exception exception)
        {
            if (exception?.Message == null)
            {
                return;
            }

            string originalMessage = exception.Message;

            // When nothing needs masking the reflection write is skipped and the field is left
            // untouched.
            if (!_sensitiveDataRegex.Match(originalMessage).Success)
            {
                return;
            }

            string sanitizedMessage = SanitizeText(originalMessage);
            MessageField?.SetValue(exception, sanitizedMessage);
        }

        private void SetSanitizedExceptionStackTrace(Exception exception)
        {
            if (exception?.StackTrace == null)
            {
                return;
            }

            string originalStackTrace = exception.StackTrace;

            if (!_sensitiveDataRegex.Match(originalStackTrace).Success)
            {
                return;
            }

            string sanitizedStackTrace = SanitizeText(originalStackTrace);
            StackTraceField?.SetValue(exception, sanitizedStackTrace);
        }
    }
}
