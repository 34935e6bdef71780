/*
 * Holds the data of one OAuth attempt: attempt id, challenge pair, exchange token and an initiated
 * flag. Init and SetExchangeToken may fill it in either order, IsOAuthStateValid reports when
 * every part is present, and Clear resets all four.
 */
using System;
using System.Text.Json;
using System.Text.RegularExpressions;
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.OAuth
{
    internal class OAuthState
    {
        private const string SensitiveInformation = @"([A-z0-9\-]+)";
        /// <summary>
        /// Matches a JSON pair such as "CurrentAttempt":"abc-123"; the replacement keeps the name
        /// and quotes, giving "CurrentAttempt":"****".
        /// </summary>
        private const string Pattern = @"(""[A-z]+""\s*:\s*"")" + SensitiveInformation + @"("")";
        private const string Replacement = "$1****$3";

        public OAuthChallenge? CurrentOAuthChallenge { get; private set; }
        public string? CurrentAttempt { get; private set; }
        public string? ExchangeToken { get; private set; }
        public bool OAuthFlowInitiated { get; private set; } = false;

        public void Init(string loginAttempt, OAuthChallenge oAuthChallenge)
        {
            CurrentAttempt = loginAttempt;
            CurrentOAuthChallenge = oAuthChallenge;
            OAuthFlowInitiated = true;
        }

        public void SetExchangeToken(string tokenValue)
        {
            // A null stored value gives false here, so only an exact repeat of the stored token
            // throws.
            if (ExchangeToken?.Equals(tokenValue) ?? false)
            {
                throw new InvalidOperationException("Exchange token with the same value already set");
            }

            ExchangeToken = tokenValue;
        }

        public void Clear()
        {
            CurrentAttempt = null;
            CurrentOAuthChallenge = null;
            ExchangeToken = null;
            OAuthFlowInitiated = false;
        }

        public bool IsOAuthStateValid()
            => OAuthFlowInitiated
            && CurrentOAuthChallenge is not null
            && CurrentAttempt is not null
            && !String.IsNullOrEmpty(ExchangeToken);

        public override string ToString()
        {
            // Serializes the public properties, nested challenge included; null and boolean values
            // are unquoted, so the pattern leaves them visible.
            return Regex.Replace(JsonSerializer.Serialize(this), Pattern, Replacement);
        }
    }
}
