/*
 * Contract for obtaining an OAuth challenge, synchronously and without arguments.
 */
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.OAuth;

internal interface IOAuthChallengeProvider
{
    OAuthChallenge GetOAuthChallenge();
}
