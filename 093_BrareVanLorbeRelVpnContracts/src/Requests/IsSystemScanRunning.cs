/*
 * Data-free readonly record struct; every instance equals every other.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public readonly record struct IsSystemScanRunning;
