/*
 * Data-free readonly record struct; all instances compare equal.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public readonly record struct StopRunningSystemScan;
