/*
 * Builds a fresh verifier and challenge pair on each call: 32 bytes from RandomNumberGenerator are
 * written as uppercase hex, and that text is hashed by the GetSHA256Hash extension to form the
 * challenge. Nothing is cached, so each login request gets its own pair.
 */
using System;
using System.Security.Cryptography;
using BrareVan.LorbeRel.Security.Extensions;
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.OAuth
{
    internal class OAuthChallengeProvider : IOAuthChallengeProvider
    {
        public OAuthChallenge GetOAuthChallenge()
        {
            var bytes = GenerateRandomBytes();
            var verifier = ConvertBytesToString(bytes);
            var challenge = verifier.GetSHA256Hash();
            return new OAuthChallenge(verifier, challenge);
        }

        private static byte[] GenerateRandomBytes()
        {
#pragma warning disable CA5351
            var rng = RandomNumberGenerator.Create();
#pragma warning restore CA5351

            byte[] secureRandomData = new byte[32];
            rng.GetBytes(secureRandomData);
            return secureRandomData;
        }

        private string ConvertBytesToString(byte[] bytes)
        {
            // BitConverter gives dash-separated pairs, so bytes 0x0A, 0xFF become "0A-FF" and then
            // "0AFF"; 32 bytes always yield 64 characters.
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }
    }
}
