/*
 * Masks the user-name folder in Windows profile paths inside Bugsnag reports. Every matching
 * string in exception entries, stack frames, breadcrumbs and breadcrumb metadata has the segment
 * after "Users\" replaced with asterisks. SanitizeCollection is public so BugsnagReporter can also
 * clean its own metadata dictionary before attaching it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bugsnag.Payload;
using Exception = System.Exception;

namespace BrareVan.TelriRen.Shared.CrashReporting
{
    public class BugsnagPayloadSanitizer : IBugsnagPayloadSanitizer
    {
        /// <summary>
        /// Matches, case-insensitively, a drive letter, one or more backslashes around "Users",
        /// then the folder name up to the next backslash; with Replacement,
        /// "C:\Users\someone\app.log" becomes "C:\Users\****\app.log".
        /// </summary>
        private const string SensitiveUserDataPattern = @"([A-Za-z]:\\+Users\\+)[^\\]+";
        private const string Replacement = @"$1****";
        private static readonly Regex _sensitiveDataRegex = new Regex(SensitiveUserDataPattern, RegexOptions.IgnoreCase);

        public void SanitizeBugsnagPayloadReport(Report report)
        {
            // A report without an exception list is left entirely unsanitised, breadcrumbs
            // included.
            if (report?.Event?.Exceptions == null)
            {
                return;
            }
            
            foreach (var exception in report.Event.Exceptions)
            {
                SanitizeCollection(exception);
                foreach (var stackTraceLine in exception.StackTrace)
                {
                    SanitizeCollection(stackTraceLine);
                }
            }

            foreach (var breadcrumb in report.Event.Breadcrumbs)
            {
                SanitizeCollection(breadcrumb);
                SanitizeBreadcrumbsMetadata(breadcrumb.Metadata);
            }
        }
        
        public void SanitizeCollection(Dictionary<string, object> collection)
        {
            // Keys are copied to an array first, because assigning into the dictionary while
            // enumerating its live key collection would throw; non-string values are left
            // untouched.
            foreach (var key in collection.Keys.ToArray())
            {
                if (collection[key] is string val && _sensitiveDataRegex.Match(val).Success)
                {
                    collection[key] = _sensitiveDataRegex.Replace(val, Replacement);
                }
            }
        }

        private void SanitizeBreadcrumbsMetadata(IDictionary<string, string> metadata)
        {
            if (metadata == null)
            {
                return;
            }

            // ToList materialises the matching keys before any value is reassigned, for the same
            // reason.
            foreach (var key in metadata.Keys.Where(k => _sensitiveDataRegex.IsMatch(metadata[k])).ToList())
            {
                metadata[key] = _sensitiveDataRegex.Replace(metadata[key], Replacement);
            }
        }
    }
}
