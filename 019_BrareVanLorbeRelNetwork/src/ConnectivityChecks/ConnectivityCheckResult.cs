/*
 * One connectivity check's pass/fail flag and its readable detail.
 */
namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

internal readonly record struct ConnectivityCheckResult(
    bool IsSuccess,
    string Detail);
