/*
 * Declares an exception type that adds no state and whose argument-taking constructor passes
 * message and inner exception straight to Exception.
 */
using System;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors
{
    public class SetThreatProtectionWFPRuleFailedException : Exception
    {
        /// <summary>
        /// With no arguments, InnerException stays null.
        /// </summary>
        public SetThreatProtectionWFPRuleFailedException()
        {
        }

        public SetThreatProtectionWFPRuleFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
