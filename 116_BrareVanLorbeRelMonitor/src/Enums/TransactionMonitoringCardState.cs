/*
 * Three card states with implicit values: Locked is 0, NoAccounts is 1 and Active is 2.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;
#nullable enable

internal enum TransactionMonitoringCardState
{
    Locked,
    NoAccounts,
    Active
}
